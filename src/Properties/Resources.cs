/*
 * Gives typed access to the resources embedded under the name
 * Cheetah_VPN_Windows.Properties.Resources. Each image property looks its image up by name on
 * every read.
 */
using System.Drawing;
using System.Resources;

namespace Cheetah_VPN_Windows.Properties
{
    /// <summary>
    /// The images and English strings of Resources.resx. The images are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resources' name, or every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("Cheetah_VPN_Windows.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// A name absent from the resources gives null here rather than an exception.
        /// </summary>
        internal static Bitmap icon_brd => (Bitmap)ResourceManager.GetObject("icon_brd");
        internal static Bitmap icon_liebao => (Bitmap)ResourceManager.GetObject("icon_liebao");
        internal static Bitmap icon_menu => (Bitmap)ResourceManager.GetObject("icon_menu");
        internal static Bitmap jiasu_bluebrd => (Bitmap)ResourceManager.GetObject("jiasu_bluebrd");
        internal static Bitmap _1024clearbg => (Bitmap)ResourceManager.GetObject("_1024clearbg");
    }
}
