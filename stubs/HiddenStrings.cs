// Stand-in, not the real thing: the library hides some of its own strings behind these two calls,
// and the real decoders are not part of this source. Nothing here decodes anything:
// sfloHt5j48 answers its number as text and UsK_StringDecoder answers its argument unchanged,
// so every hidden string becomes a fixed, meaningless value. See README.md for what this leaves short.
namespace dGxFXdogr5INHyFdCFH
{
    internal static class bbSDRZoAVpiplI33Z0q
    {
        internal static string sfloHt5j48(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace RallaNex.BrateBex
{
    internal static class UsKStrTools
    {
        internal static string UsK_StringDecoder(string encoded)
        {
            return encoded;
        }
    }
}
