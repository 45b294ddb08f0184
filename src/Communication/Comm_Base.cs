using System;
using System.IO.Ports;
using System.Text;


namespace Communication
{
	/// <summary>
	/// 通信クラスの基底クラス
	/// </summary>
	internal class Comm
	{

    // リングバッファクラスのインスタンスを作成
    protected RingBuffer									ringBuf;

    // 受信文字列のバッファ
    protected System.Text.StringBuilder								msgBuf;

    // エラーメッセージ
    protected string errMsg								= "";

    // 通信を中止する
    protected bool abort									= false;

    // 直前に受信した文字
    protected int												rcv_back							= 0;
	
    // 通信で使用する終端子
    protected string terminator								= TERM_STR[(int)TERM.CRLF];	// 標準はＣＲＬＦ

    // 通信に使用する文字列のコード形式
    protected string charset;
	

    // イベントで繰り返し処理するために間引き待ち時間
    protected const long doEventsInterval					= 10;
    /// <summary>
    /// 終端子の種類を定義しています。
    /// </summary>
    public static readonly string[] TERM_STR				= new string[] { "", "\r\n", "\r", "\n" };

    /// <summary>
    /// 使用する文字コードの種類を定義しています。
    /// </summary>
    public static readonly string[] CHARSET_STR				= new string[] { "ascii", "utf-8", "shift_jis" };

    /// <summary>
    /// 文字コードに使用するオブジェクトを表します。
    /// </summary>
    public enum CHARSET												{  ASCII = 0, UTF8, SJIS};

    /// <summary>
    /// 終端子に使用するオブジェクトを表します。
    /// </summary>
    public enum TERM													{  NONE = 0, CRLF, CR, LF};

    /// <summary>
    /// 送信時のオプションに使用するオブジェクトを表します。
    /// </summary>
    public enum SEND_OPTION										{  AUTO = 0, SEND_ONLY, RECEIVE_ONLY, SEND_AND_RECEIVE, SEND_BINARY_ONLY };

    /// <summary>
    /// 通信クラスのインスタンスを初期化します。
    /// </summary>
    public Comm() 
    {
      // リングバッファの初期化
      ringBuf								= new RingBuffer();

      // 受信文字列バッファの初期化
      msgBuf								= new System.Text.StringBuilder();

      // エラーメッセージの初期化
      errMsg								= "";

      // 通信中止フラグの初期化
      abort									= false;

      // 直前の受信文字の初期化
      rcv_back								= 0;

      // 終端子の初期化
      terminator							= TERM_STR[(int)TERM.CRLF];


    }


    /// <summary>
    /// 受信した文字列を入手します
    /// </summary>
    public string MsgBuf
    {
      // This returns a snapshot of the accumulated message. Later appends or clears to msgBuf do
      // not change a string already returned.
      get
      {
        return msgBuf.ToString();
      }
    }

    /// <summary>
    /// エラーメッセージを値を入手します
    /// </summary>
    public string ErrMsg
    {
      get
      {
        return errMsg;
      }
      set
      {
        errMsg									= value;
      }
    }

    /// <summary>
    /// 通信を中止しているかどうかを調べます
    /// </summary>
    public bool Abort
    {
      // The flag is read-only from outside. Only AbortInterface sets it, and nothing in this class
      // resets it after construction.
      get
      {
        return abort;
      }
    }

    /// <summary>
    /// インターフェースを初期化を定義する
    /// </summary>
    /// <param name="val1">設定値1</param>
    /// <param name="val2">設定値2</param>
    /// <param name="val3">設定値3</param>
    /// <param name="val4">設定値4</param>
    /// <returns>インターフェースができたとき失敗したどうか戻す</returns>
    public virtual bool OpenInterface(string val1, string val2, string val3, string val4)
    {
      // The base implementation always reports failure. Derived interfaces must override the
      // overload they support.
      return false;
    }

    /// <summary>
    /// インターフェースを初期化を定義する
    /// </summary>
    /// <param name="virtualCommands">仮想コマンドの一覧</param>
    /// <param name="scpi">true = SCPI, false = other</param>
    /// <returns>インターフェースができたとき失敗したどうか戻す</returns>
    public virtual bool OpenInterface(System.Collections.Generic.List<SequenceMaker.VirtualCommand> virtualCommands, bool scpi)
    {
      return false;
    }

    /// <summary>
    /// インターフェースを初期化を定義する
    /// </summary>
    /// <param name="val1">設定値1</param>
    /// <param name="val2">設定値2</param>
    /// <param name="val3">設定値3</param>
    /// <param name="val4">設定値4</param>
    /// <param name="eom">EOMを使用するか</param>
    /// <returns>インターフェースができたとき失敗したどうか戻す</returns>
    public virtual bool OpenInterface(string val1, string val2, string val3, string val4, bool eom)
    {
      return false;
    }
    /// <summary>
    /// インターフェースを初期化を定義する
    /// </summary>
    /// <param name="val1">設定値1</param>
    /// <param name="val2">設定値2</param>
    /// <param name="val3">設定値3</param>
    /// <param name="val4">設定値4</param>
    /// <param name="eoi">EOIを使用するか</param>
    /// <param name="dcl">デバイスクリアを送るか</param>
    /// <returns>インターフェースができたとき失敗したどうか戻す</returns>
    public virtual bool OpenInterface(string val1, string val2, string val3, string val4, bool eoi, bool dcl)
    {
      return false;
    }
    /// <summary>
    /// インターフェースを初期化を定義する
    /// </summary>
    /// <param name="val1">name of port (COM1〜COM99)</param>
    /// <param name="val2">baudrate</param>
    /// <param name="val3">terminator (CRLF or CR or LF)</param>
    /// <param name="val4">charset (ascii or utf-8 or shift_jis)</param>
    /// <param name="databits">data length of communication (7 or 8)</param>
    /// <param name="parity">parity (NONE or EVEN or ODD)</param>
    /// <param name="stopBits">stop bits (ONE or TWO or TWOHALF)</param>
    /// <param name="xon">use flow control (XONXOFF or NONE)</param>
    /// <param name="rts">use rts signal (ON or OFF)</param>
    /// <param name="dsr">use dsr signal (ON or OFF)</param>
    /// <returns>インターフェースができたとき失敗したどうか戻す</returns>
    /// <remarks>not implemented, but exist</remarks>
    public virtual bool OpenInterface(
			string val1, 
			string val2, 
			string val3, 
			string val4,
			int databits,
			Parity parity,
			StopBits stopBits,
			Handshake xon,
			bool rts,
			bool dsr)
		{
			return false;
		}

    /// <summary>
    /// インターフェースがクローズ
    /// </summary>
    /// <returns>インターフェースができたとき失敗したどうか戻す</returns>
    public virtual bool CloseInterface()
    {
      // The base implementation always returns false, and the default transfer methods below do
      // the same.
      return false;
    }

    /// <summary>
    /// 計測器に文字列を送る
    /// </summary>
    /// <param name="strMsg">送信する文字列</param>
    /// <returns>if pass is true or failure is false</returns>
    public virtual bool SendMsg(string strMsg)
    {
      return false;
    }

    /// <summary>
    /// 計測器にデータを送る
    /// </summary>
    /// <param name="sendData">送信するデータ</param>
    /// <returns>if pass is true or failure is false</returns>
    public virtual bool SendMsg(byte[] sendData)
    {
      return false;
    }

    /// <summary>
    /// 計測器から文字列を受信する。
    /// </summary>
    /// <param name="timeout_ms">timeout time for communication</param>
    /// <returns>if pass is true or failure is false</returns>
    public virtual bool ReceiveMsg(long timeout_ms)
    {
      return false;
    }


    /// <summary>
    /// 計測器へ文字列を送信し、オプションに応じて応答を受信する。
    /// </summary>
    /// <param name="strMsg">The string data to be sent</param>
    /// <param name="timeout_ms">timeout time for communication</param>
    /// <param name="opt">send option</param>
    /// <returns>if pass is true or failure is false</returns>
    public virtual bool SendQueryMsg(string strMsg, long timeout_ms, SEND_OPTION opt)
    {
      // This method decides whether to send and whether to receive. With RECEIVE_ONLY (and, in
      // this code, SEND_BINARY_ONLY) nothing is sent, and ret starts as true so the receive step
      // can still run.
      bool ret = false;

      if (opt == SEND_OPTION.AUTO || opt == SEND_OPTION.SEND_ONLY || opt == SEND_OPTION.SEND_AND_RECEIVE)
      {
        ret = this.SendMsg(strMsg);
      }
      else
      {
        ret = true;
      }

      if (ret == true)
      {
        // With AUTO, a reply is awaited only when the message contains '?'. For example, "*IDN?"
        // is sent and then read back, while "*RST" is only sent. RECEIVE_ONLY and SEND_AND_RECEIVE
        // always read a reply.
        if ((opt == SEND_OPTION.AUTO && strMsg.Contains("?")) || (opt == SEND_OPTION.RECEIVE_ONLY || opt == SEND_OPTION.SEND_AND_RECEIVE))
        {
          ret = this.ReceiveMsg(timeout_ms);
        }
      }
      return ret;
    }

    /// <summary>
    /// テスト対象から送られてくる2進数列を受け取る。
    /// </summary>
    /// <param name="receiveData">The receiving data</param>
    /// <param name="receiveLength">Length of data to be received</param>
    /// <param name="resultLength">Length of data actually received</param>
    /// <param name="timeout">Communication timeout time [msec]</param>
    /// <param name="checkAbort">Forcibly abort communication</param>
    /// <returns>if pass is true or failure is false</returns>
    public virtual bool ReceiveMsg(ref byte[] receiveData, int receiveLength, ref int resultLength, long timeout, bool checkAbort = true)
    {
      return false;
    }


    /// <summary>
    /// リモート状態にしていたら、ローカルに戻す
    /// </summary>
    public virtual void GoToLocal()
    {
		}

    /// <summary>
    /// 内部受信バッファをクリアする。
    /// 電源投入時などに不要な受信データをクリアしたいときに使う。
    /// </summary>
    public virtual void DiscardReceiveBuffer()
    {
			// Only the read and write positions are reset. The rcv_back value and any text already
			// in msgBuf are kept.
			ringBuf.Clear();
		}

    /// <summary>
    /// 通信を中止する
    /// </summary>
    public virtual void AbortInterface()
    {
      // This only raises the flag. Receive loops in derived classes must check Abort themselves
      // for it to have any effect.
      abort								= true;
    }

    /// <summary>
    /// 終端子を検出します
    /// </summary>
    /// <param name="character">受信した文字</param>
    /// <returns>if pass is true or failure is false</returns>
    protected	bool IsTerminator(char character)
    {
      // 戻り値
      bool									isTerm						= false;

      // CR or LFを見つけた
      if (character == 0x0D)
      {
        // A CR always ends the line. For example, with "\r\n" the CR ends it, and the LF that
        // follows is then ignored by the next branch.
        isTerm								= true;
      }
      else if ( rcv_back != 0x0D && character == 0x0A )
      {
        // A bare LF ends the line only when the previous character was not a CR. This way CRLF, a
        // lone CR and a lone LF each count as exactly one terminator.
        isTerm								= true;
      }
      // The current character must be stored after the test, because the next call's LF check
      // depends on it.
      rcv_back								= character;
      return isTerm;
    }

    /// <summary>
    /// 終端子を検出したかを返し、終端子以外の文字はバッファへ追加する
    /// </summary>
    /// <param name="rcv">受信した文字</param>
    /// <returns>if pass is true or failure is false</returns>
    protected	bool IsEndOfTerminator(char rcv)
    {
      // 終端子が含まれていたら、終端と認識する。
      if (IsTerminator(rcv))
        return true;


      // 制御コード以外の文字は、バッファへ。
      if (!Char.IsControl(rcv)) 
        msgBuf.Append(rcv.ToString());

      // Control characters other than terminators, such as tab, are dropped rather than buffered.
      return false;
    }
    /// <summary>
    /// 文字列を書き込む
    /// </summary>
    /// <param name="str">書き込む文字列</param>
    protected void BufferWriteString( string str )
    {
      ringBuf.WriteString( str );
    }
    /// <summary>
    /// 1文字読み込む
    /// </summary>
    /// <returns>読み込んだ文字</returns>
    protected	char BufferReadChar()
    {
      return ringBuf.ReadChar( );
    }
    /// <summary>
    /// 直前の受信文字を設定する
    /// </summary>
    /// <param name="lastCharacter">直前の受信文字</param>
    public	void SetLastCharacter(int lastCharacter)
    {
      // This lets a caller seed the previous-character state, for example so that a leading LF
      // right after a CR from an earlier read is not counted as a second terminator.
      rcv_back								= lastCharacter;
    }

    /// <summary>
    /// エラーメッセージを設定する
    /// </summary>
    /// <param name="category">エラーの種類</param>
    /// <param name="message">エラーメッセージ</param>
    public	void SetErrorMessage(string category, string message="")
    {
      // The category replaces any received text in msgBuf, so MsgBuf shows the category after an
      // error. When message is empty, errMsg falls back to the category.
      msgBuf.Clear();
      msgBuf.Append(category);

      if ( message != "" )
      {
        errMsg								= message;
      }
      else
      {
        errMsg								= category;
      }
    }

  }

}
