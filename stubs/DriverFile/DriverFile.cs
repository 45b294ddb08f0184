// Stand-in for a driver file: only its presence and its version are looked at.
namespace DriverFile
{
    static class DriverFile
    {
    }
}
