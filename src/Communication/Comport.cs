/*
 * Collects serial-port device entries from Win32DeviceMgmt into a private list and hands out
 * formatted, filtered views of it. GetComportNames fills that list, and every GetComportNames*
 * listing method only reads it, so before the first GetComportNames call they return empty lists.
 * Each entry is shown as "(COMn) description", and the static helpers parse that same text back
 * into a port number or a "COMn" name.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Communication
{
  /// <summary>
  /// シリアルポートを扱うクラス
  /// </summary>
  public class Comport
  {
    /// <summary>
    ///  シリアルポートの名前などを保存するリスト
    /// </summary>
    List<Win32DeviceMgmt.DeviceInfo> dinfo = new List<Win32DeviceMgmt.DeviceInfo>();

    /// <summary>
    /// コンポートクラスのインスタンスを初期化します。
    /// </summary>
    public Comport()
    {
      dinfo.Clear();
    }
    /// <summary>
    /// シリアルポートの名前を取得し、dinfoに格納する
    /// </summary>
    public void GetComportNames()
    {
      // The pattern is not anchored, so any name containing COM followed by one to three digits
      // with no leading zero passes; "COM3" and "(COM12)" match, while "COM0" does not.
      Regex rx1 = new Regex(@"(COM[1-9][0-9]?[0-9]?)");	//シリアルポートにマッチする正規表現

      // Each call lists the ports anew.
      dinfo.Clear();

      foreach (Win32DeviceMgmt.DeviceInfo d in Win32DeviceMgmt.GetAllCOMPorts())
      {
        if (rx1.IsMatch(d.name))
        {
          dinfo.Add(d);
        }
      }
    }

    /// <summary>
    /// 取得したシリアルポートの一覧を返す。
    /// 「COM**」だけの記述では、標準シリアルポートと外部シリアルポート。どちらか区別できないので、デバイス名両方を返す。
    /// </summary>
    /// <returns>シリアルポートの名前を文字列で返す。</returns>
    public List<string> GetComportNamesAll()
    {
      List<String> slist = new List<String>();
      foreach (Win32DeviceMgmt.DeviceInfo d in dinfo)
      {
        slist.Add(this.ConvertComportName(d));
      }

      // COM20以上を認識できるようにソート処理をしている。
      slist = this.SortComportName(slist);

      return slist;
    }

    /// <summary>
    /// シリアルポートの情報を、ポート番号(デバイス名)で表記するように表記を変える。
    /// </summary>
    /// <param name="obj">ドライバーから取得したデバイス名などの情報。</param>
    /// <returns>変換後の文字列。</returns>
    private string ConvertComportName(Win32DeviceMgmt.DeviceInfo obj)
    {
      // The port name comes first, in parentheses, so that GetComportNoInt can read the number
      // back out; e.g. name COM3 with description X gives "(COM3) X".
      return $"({obj.name}) {obj.decsription}";
    }

    /// <summary>
    /// シリアルポートの名前の一覧をポート番号順に並べ替える
    /// </summary>
    /// <param name="comport">取り出したシリアルポートの名前の一覧。</param>
    /// <returns>並べ替えたシリアルポートの名前の一覧。</returns>
    private List<string> SortComportName(List<string> comport)
    {
      // ソート用デリゲート作成 (引数が2つでIntを返すのが仕様)
      Comparison<string> comparison = new Comparison<string>(Compare);

      //ソート実施
      comport.Sort(comparison);

      return comport;
    }

    /// <summary>
    /// 2つのシリアルポートの名前をポート番号で比較する。
    /// </summary>
    /// <param name="a">比較するシリアルポートの名前。</param>
    /// <param name="b">上に同じ</param>
    /// <returns>ポート番号の差。</returns>
    private static int Compare(string a, string b)
    {
      int aInt = GetComportNoInt(a);
      int bInt = GetComportNoInt(b);
      // Orders by the parsed number instead of the text, so "(COM2) ..." comes before "(COM10)
      // ..." even though a string sort would put COM10 first. Entries whose number cannot be
      // parsed count as 0 and go to the front.
      return aInt - bInt;	//Acending
    }

    /// <summary>
    /// HIOKI以外のシリアルポートの一覧を返す。
    /// </summary>
    /// <returns>Legacyな方法で取得したシリアルポートの名前。</returns>
    public List<string> GetComportNamesLegacy()
    {
      //シリアルポートの一覧を返す
      List<String> slist = new List<String>();

      Regex regex = new Regex("HIOKI");   //HIOKIのポートを除外するための正規表現
      foreach (Win32DeviceMgmt.DeviceInfo d in dinfo)
      {
        if (!regex.IsMatch(d.decsription))
        {
          slist.Add(this.ConvertComportName(d));
        }
      }
      // This is a plain string sort, unlike GetComportNamesAll, so here "(COM10) ..." lands before
      // "(COM2) ...".
      slist.Sort();

      return slist;
    }


    /// <summary>
    /// ポートの名前が対象のアプリケーションのものであったらTrueを返す。
    /// </summary>
    /// <param name="di">比較対象の文字列。</param>
    /// <param name="filter">シリアルポートの名前から、対象のアプリケーションかを判定するフィルター。</param>
    /// <returns>ポートの名前が対象のアプリケーションのものであったらTrue。</returns>
    private bool IsMatchUSB(Win32DeviceMgmt.DeviceInfo di, string filter)
    {
      // Both tests must pass. The hardware id must start with USB, and the filter, used as a
      // regular expression rather than literal text, must match somewhere in the description.
      Regex rusb = new Regex("^USB");
      Regex rrs = new Regex(filter);
      if (rusb.IsMatch(di.hardwareid) && rrs.IsMatch(di.decsription))
        return true;
      else
        return false;
    }

    /// <summary>
    /// USBケーブルのシリアルポートの名前を整理し、リストに格納する。
    /// </summary>
    /// <param name="filter">シリアルポートの名前から、対象のアプリケーションかを判定するフィルター。</param>
    /// <returns>USBケーブルのシリアルポートをリストに格納し、返す。</returns>
    public List<string> GetComportNamesUSB(string filter)
    {
      //シリアルポートの一覧を返す
      List<String> slist = new List<String>();

      foreach (Win32DeviceMgmt.DeviceInfo di in this.dinfo)
      {
        if (this.IsMatchUSB(di, filter))
        {
          slist.Add(this.ConvertComportName(di));
        }
      }
      slist.Sort();

      return slist;
    }
    /// <summary>
    /// 取得したシリアルポートの一覧をリストに格納して返す
    /// </summary>
    /// <returns>シリアルポートの名前。</returns>
    public List<string> GetComportNamesHIOKI()
    {
      // Passes a fixed filter string to GetComportNamesUSB, and the next method does the same with
      // a different string.
      return this.GetComportNamesUSB("HIOKI");
    }

    /// <summary>
    /// 取得したシリアルポートの一覧をリストに格納して返す
    /// </summary>
    /// <returns>シリアルポートの名前。</returns>
    public List<string> GetComportNamesProlific()
    {
      return this.GetComportNamesUSB("Prolific");
    }

    /// <summary>
    /// 取得したシリアルポート名（形式：「(COM10) デバイス名」）からポート番号を取り出して返す。
    /// </summary>
    /// <param name="comportname">取得したシリアルポート名。</param>
    /// <returns>ポート番号。取り出せない場合は 0。</returns>
    public static int GetComportNoInt(string comportname)
    {
			// The lazy group takes the shortest text between "(COM" and the next ")"; for "(COM10)
			// Device" it captures "10", which parses to 10.
			var pattern = @"(\(COM)(?<portNo>.+?)(\))";


			int comportNoInt;
			if (Int32.TryParse(System.Text.RegularExpressions.Regex.Match(comportname, pattern).Groups["portNo"].Value, out comportNoInt) == false)
			{
				// If the pattern does not match, the group is empty; if the captured text is not a
				// number, TryParse fails. Both cases return 0.
				return 0;
			}
      return comportNoInt;
    }

    /// <summary>
    /// 取得したシリアルポート名（例：「(COM10) USBケーブルのデバイス名など」）からポートの名前を返す。
    /// </summary>
    /// <param name="comportname">取得したシリアルポート名。</param>
    /// <returns>シリアルポートの名前（例：「COM10」）。</returns>
    public static string GetComportNo(string comportname)
    {
      // A name that cannot be parsed yields "COM0", because the 0 from GetComportNoInt is used as
      // it is.
      return "COM" + GetComportNoInt(comportname).ToString();
    }
  }
}
