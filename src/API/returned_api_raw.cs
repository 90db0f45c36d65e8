namespace Cheetah_VPN_Windows.API
{
    /// <summary>
    /// The API's reply envelope: data is the encrypted reply, and suffix completes its IV.
    /// </summary>
    class returned_api_raw
    {
        public string data { get; set; }
        public string suffix { get; set; }
    }
}
