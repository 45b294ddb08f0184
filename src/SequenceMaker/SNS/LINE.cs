/*
 * Posts one text message to the LINE Notify API. The text is URL-encoded as UTF-8 into a form
 * body, and the stored token is sent as a Bearer authorization header.
 */
using System;
using System.Net;
using System.Text;
using System.Web;

namespace SequenceMaker.SNS {
	class LINE {
		protected string Token;
		/// <summary>
		/// LINEメッセージを操作するadapter
		/// </summary>
		/// <param name="token"></param>
		public LINE(string token) {
			this.Token = token;
		}

		/// <summary>
		/// LINEメッセージを送る
		/// </summary>
		/// <param name="strMsg"></param>
		public void SendMsg(string strMsg) {
			//LINE Notify API
			string uri = @"https://notify-api.line.me/api/notify";
			Encoding enc = Encoding.UTF8;

			//送信メッセージ作成
			string sendMsg = "message=" + HttpUtility.UrlEncode(strMsg, enc);

			//通信先の設定
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			// Nothing is caught here, so an exception from WebClient's upload reaches the caller.
			using (WebClient wc = new WebClient()) {
				wc.Encoding = enc;

				//Headerにトークン情報を追加
				wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
				wc.Headers.Add("Authorization", "Bearer " + Token);

				//通知情報をPOSTで送信
				wc.UploadString(uri, sendMsg);
			}
		}
	}
}
