// Stand-in for ZWCAD's UI interop interface (ZuIp): only the types that ZwClassicCUI names.
namespace ZuIp
{
    public enum FilerStatus { }

    public struct IZcadCuiManager { }
}
