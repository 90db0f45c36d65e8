/*
 * Fetches the account's login device list from the /user/loginlist endpoint. Each call signs imei,
 * timestamp and username with MD5, serializes username, timestamp and sign to JSON, encrypts it
 * and posts it, then decrypts the reply with an IV built from the reply's suffix. On reply code
 * "0" the decrypted JSON is stored in Program.jsonLoginDevices for other code to read.
 * get_user_loginlist reports the status through UpdateUIDelegate, while get_user_logindevices
 * returns it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using Cheetah_VPN_Windows.Util;

namespace Cheetah_VPN_Windows.API
{
    class user_loginlist
    {
        /// <summary>
        /// These static copies are read from Program once, when the class is first used, so later
        /// reassignment of Program.timeoutSec or Program.apiURL is not seen here, though changes
        /// made inside the shared header dictionary are.
        /// </summary>
        static int timeoutSec = Program.timeoutSec;
        static string apiURL = Program.apiURL;
        static Dictionary<string, string> headerDict = Program.headerDict;
        public delegate void UpdateUI(string status);
        public delegate void AccomplishTask();

        /// <summary>
        /// Must be assigned before get_user_loginlist runs, because that method invokes it
        /// directly.
        /// </summary>
        public UpdateUI UpdateUIDelegate = null;
        public AccomplishTask TaskCallBack = null;
        string imei = "";
        string username = "";
        public user_loginlist(string imei, string username)
        {
            this.imei = imei;
            this.username = username;
        }
        public void get_user_loginlist(object obj)
        {
            int timestamp = DateTimeClass.BeijingTimeStampNow();
            // Keys appear in alphabetical order, and imei is signed but not sent in the JSON body.
            string param = "imei=" + imei + "&timestamp=" + timestamp + "&username=" + username + "&SIGN_KEY_PLACEHOLDER";
            string sign = Encrypt.MD5Hash(param);
            var loginlistObj = new { username = username, timestamp = timestamp, sign = sign };

            string jsonSendData = JsonConvert.SerializeObject(loginlistObj);
            string encData = Encrypt.EncryptString(jsonSendData, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_000000");

            string apiLink = apiURL + "/user/loginlist";
            string postdata = Http.postData(apiLink, headerDict, encData, timeoutSec);

            returned_api_raw _returnDataObj = JsonConvert.DeserializeObject<returned_api_raw>(postdata);

            // The reply IV is the fixed prefix plus the suffix the server returned, unlike the
            // fixed IV used for the request.
            string decData = Encrypt.Decrypt(_returnDataObj.data, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_" + _returnDataObj.suffix);

            Debug.WriteLine(decData);
            JObject jobj = JObject.Parse(decData);
            string _code = jobj["code"].ToString();
            string _msg = jobj["msg"].ToString();

            if (_code == "0")
            {
                // A success code is reported as 100, so a reply with code 0 and msg "ok" yields
                // the status "code:100;msg:ok".
                _code = "100";
                Program.jsonLoginDevices = decData;
            }

            string updateStatus = "code:"+ _code + ";msg:"+ _msg;
            this.UpdateUIDelegate(updateStatus);
        }
        public string get_user_logindevices()
        {
            int timestamp = DateTimeClass.BeijingTimeStampNow();

            string param = "imei=" + imei + "&timestamp=" + timestamp + "&username=" + username + "&SIGN_KEY_PLACEHOLDER";
            string sign = Encrypt.MD5Hash(param);
            var loginlistObj = new { username = username, timestamp = timestamp, sign = sign };

            string jsonSendData = JsonConvert.SerializeObject(loginlistObj);
            string encData = Encrypt.EncryptString(jsonSendData, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_000000");

            string apiLink = apiURL + "/user/loginlist";
            string postdata = Http.postData(apiLink, headerDict, encData, timeoutSec);

            returned_api_raw _returnDataObj = JsonConvert.DeserializeObject<returned_api_raw>(postdata);

            string decData = Encrypt.Decrypt(_returnDataObj.data, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_" + _returnDataObj.suffix);

            Debug.WriteLine(decData);
            JObject jobj = JObject.Parse(decData);
            string _code = jobj["code"].ToString();
            string _msg = jobj["msg"].ToString();

            // Unlike get_user_loginlist, code 0 is left unchanged here, giving "code:0;msg:ok" for
            // the same reply.
            string updateStatus = "code:" + _code + ";msg:" + _msg;
            if (_code == "0")
            {
                Program.jsonLoginDevices = decData;
            }
            return updateStatus;
        }

    }
}
