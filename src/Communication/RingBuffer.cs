using System;

namespace Communication
{
  /// <summary>
  /// リングバッファを表します
  /// </summary>
  internal class RingBuffer
  {
    /// <summary>
    /// リングバッファのサイズ
    /// </summary>
    private const int RingBufferSize = 1000000;

    /// <summary>
    /// 配列上の書き込み位置（書き込みポインタ、バッファインデックス）
    /// </summary>
    private int wp;

    /// <summary>
    /// 配列上の読み込み位置（読み込みポインタ、バッファインデックス）
    /// </summary>
    private int rp;

    /// <summary>
    /// 読み込んだデータを格納する配列
    /// </summary>
    private char[] ReadBuf = new char[1000000];

    /// <summary>
    /// リングバッファクラスのインスタンスを初期化します。
    /// </summary>
    public RingBuffer()
    {
      // ポインタの初期化
      wp = 0;
      // When rp equals wp the buffer is read as empty. Because of this, a buffer whose writes have
      // advanced exactly one full lap ahead of the reads also looks empty.
      rp = 0;
    }

    /// <summary>
    /// 書き込みポインタ、読み込みポインタを 0 に戻します。内部受信バッファをクリアする際に使用します。
    /// </summary>
    public void Clear()
    {
      // クリア
      wp = 0;
      rp = 0;
    }

    /// <summary>
    /// 受信文字列を受信配列に書き込む
    /// 受信配列の終端を超える場合は、残りを受信配列の先頭から書き込む
    /// </summary>
    /// <param name="str">書き込む文字列</param>
    public void WriteString(string str)
    {
      // 受信配列の終端を超えずに書き込める場合
      if (this.wp + str.Length - 1 < RingBufferSize)
      {
        // The condition wp + Length - 1 < size means the last character lands at an index of size
        // - 1 or below. For example, with wp = 999990 and Length = 10, the text fills up to index
        // 999999 and wp wraps to 0.
        Array.Copy(str.ToCharArray(), 0, this.ReadBuf, this.wp, str.Length);
        this.wp += str.Length;

        // 受信配列の終端に到達したら、受信配列の先頭に戻る
        if (RingBufferSize == this.wp)
        {
          this.wp = 0;
        }
      }
      else
      {
        // 受信配列の終端までに書き込める文字数
        int n = RingBufferSize - this.wp;

        // 受信配列の先頭から書き込む文字数
        int m = str.Length - n;

        // 受信配列の終端までコピー
        Array.Copy(str.ToCharArray(), 0, this.ReadBuf, this.wp, n);
        // For the wrap case with wp = 999995 and Length = 10: n = 5 characters go at the end of
        // the array, and m = 5 go at the start, which leaves wp = 5.
        this.wp = 0;

        // 残りの文字列を受信配列の先頭からコピー
        Array.Copy(str.ToCharArray(), n, this.ReadBuf, this.wp, m);
        this.wp += m;
      }
    }

    /// <summary>
    /// 受信文字を1文字読み込む
    /// </summary>
    /// <returns>読み込んだ文字。受信文字がない場合は '\0'</returns>
    public char ReadChar()
    {
      // 戻り値
      char ch = '\0';

      // 読み込みポインタが書き込みポインタと異なる場合は、受信した文字が存在すると判定する
      if (this.rp != this.wp)
      {
        // 読み込みポインタで指定された添字の文字を取り出す
        ch = this.ReadBuf[this.rp];
        // Each read consumes one character. The position wraps at RingBufferSize to mirror how the
        // writer wraps.
        this.rp++;

        // 読み込みポインタが受信配列の終端に到達したか判定
        if (RingBufferSize == this.rp)
        {
          // 読み込みポインタを、受信配列の先頭に戻す
          this.rp = 0;
        }
      }

      // A '\0' result means no data is waiting. A received NUL character is indistinguishable from
      // an empty buffer.
      return ch;
    }
  }
}
