/*
 * Signs a user in on a background thread. It signs the request fields with MD5, sends them
 * AES-encrypted to the login endpoint, and decrypts the reply with the IV that the reply's suffix
 * completes. It then hands one "code:…;msg:…" string to UpdateUIDelegate. Only code 0 changes
 * shared state: Program.token and Program.jsonAllNodesList.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cheetah_VPN_Windows.API;
using Cheetah_VPN_Windows.Util;

namespace Cheetah_VPN_Windows.Controller
{
    class CheckLogin
    {
        public delegate void UpdateUI(string status);

        /// <summary>
        /// Must be set before checkLoginStart runs. It is called exactly once per run, on the
        /// background thread, so the handler has to marshal to the UI thread itself.
        /// </summary>
        public UpdateUI UpdateUIDelegate = null;
        string username = "";
        string password = "";
        public CheckLogin(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Runs on a background thread. Code 0 stores the token and the server list; a request
        /// that fails reports code 901.
        /// </summary>
        public void checkLoginStart(object obj)
        {
            string updateStatus;
            try
            {
                int timestamp = DateTimeClass.BeijingTimeStampNow();
                // The fields appear in alphabetical order, followed by the sign key, and the
                // receiver must rebuild exactly this string. Changing the order or a value's text
                // breaks the sign.
                string param = "imei=" + Program.imei + "&password=" + password + "&timestamp=" + timestamp + "&type=" + Program.userType + "&username=" + username + "&SIGN_KEY_PLACEHOLDER";
                string sign = Encrypt.MD5Hash(param);
                var loginObj = new { username = username, password = password, type = Program.userType, imei = Program.imei, timestamp = timestamp, sign = sign };

                string jsonSendData = JsonConvert.SerializeObject(loginObj);
                // Requests always use the fixed IV; only replies carry a varying suffix.
                string encData = Encrypt.EncryptString(jsonSendData, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_000000");
                string postdata = Http.postData(Program.apiURL + "/user/login", Program.headerDict, encData, Program.timeoutSec);

                returned_api_raw _returnDataObj = JsonConvert.DeserializeObject<returned_api_raw>(postdata);
                string decData = Encrypt.Decrypt(_returnDataObj.data, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_" + _returnDataObj.suffix);
                JObject jobj = JObject.Parse(decData);
                // A reply without "code" throws here and is reported as 901 by the catch.
                string _code = jobj["code"].ToString();
                if (_code == "0")
                {
                    Program.token = jobj["data"]["token"].ToString();
                    // Stores the whole decrypted reply, not just its data part, so readers index
                    // into data themselves.
                    Program.jsonAllNodesList = decData;
                }
                // A missing msg concatenates as empty text, giving e.g. "code:0;msg:".
                updateStatus = "code:" + _code + ";msg:" + jobj["msg"];
            }
            catch (Exception ex)
            {
                // GetBaseException reaches the innermost error, so a network failure wrapped in an
                // AggregateException by Http's blocking call shows its own message.
                updateStatus = "code:901;msg:" + ex.GetBaseException().Message;
            }
            this.UpdateUIDelegate(updateStatus);
        }
    }
}
