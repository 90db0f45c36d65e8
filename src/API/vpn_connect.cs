/*
 * Requests connection data for one server node from Program.WgKeyApi, using the token and imei
 * stored on Program. getKey signs imei, node, timestamp and token with MD5, posts the encrypted
 * JSON body, and returns the decrypted reply text unparsed, leaving any code check to the caller.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;

using Cheetah_VPN_Windows.Util;
namespace Cheetah_VPN_Windows.API
{
    class vpn_connect
    {
        static int timeoutSec = Program.timeoutSec;
        static Dictionary<string, string> headerDict = Program.headerDict;
        public static string getKey(string serverNode)
        {
            string _token = Program.token;
            string _imei = Program.imei;
            int _timestamp = DateTimeClass.BeijingTimeStampNow();

            // Parameters are joined in alphabetical key order, and imei is part of the signature
            // but not of the request body.
            string param = "imei=" + _imei + "&node=" + serverNode + "&timestamp=" + _timestamp + "&token=" + _token + "&SIGN_KEY_PLACEHOLDER";

            string sign = Encrypt.MD5Hash(param);

            var connObj = new { token = _token, node = serverNode, timestamp = _timestamp, sign = sign };

            string jsonSendData = JsonConvert.SerializeObject(connObj);
            string encData = Encrypt.EncryptString(jsonSendData, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_000000");

            string apiLink = Program.WgKeyApi;
            string postdata = Http.postData(apiLink, headerDict, encData, timeoutSec);
            Debug.Print("1001:" + postdata);
            returned_api_raw _returnDataObj = JsonConvert.DeserializeObject<returned_api_raw>(postdata);

            string decData = Encrypt.Decrypt(_returnDataObj.data, "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_" + _returnDataObj.suffix);
            return decData;
        } 
    }
}
