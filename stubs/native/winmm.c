/* Stand-in for winmm.dll: the timer resolution calls Ribbon_Load makes. There is nothing to set. */
unsigned int timeBeginPeriod(unsigned int period) { (void)period; return 0; }
unsigned int timeEndPeriod(unsigned int period) { (void)period; return 0; }
