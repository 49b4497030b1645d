/*
 * Bridges managed CUI data to native interop code. convertString copies a managed string into a C
 * runtime heap buffer that the caller then owns. The Parse methods turn exact, case-sensitive
 * strings into enum values and fall back to Unknown. ParseNameReference splits a menu name
 * reference into an enable expression, a check expression and the display text, and
 * AddImageMenuItems walks an image menu's children, handing each image item to AddImageMenuItem.
 * ConvertFilerStatus keeps a managed filer status within the native enum's range, and the CUI
 * manager pair forward to GetCuiManagerInstance and ReleaseCuiManagerInstance.
 */
using System;
using System.Runtime.InteropServices;

namespace ZwCui
{
    internal static unsafe partial class Native
    {
        /// <summary>
        /// Inclusive range of status values that ConvertFilerStatus passes through unchanged; any
        /// value outside it becomes FallbackFilerStatus.
        /// </summary>
        private const int FirstFilerStatus = 0;
        private const int LastFilerStatus = 13;
        private const int FallbackFilerStatus = 12;

        /// <summary>
        /// malloc and free come from the same C runtime DLL, so a buffer returned by convertString
        /// has to be released through this free rather than another allocator.
        /// </summary>
        [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* malloc(ulong size);

        [DllImport("ucrtbase.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void free(void* memory);

        /// <summary>
        /// Returns null for null or empty input and when the copy fails; otherwise the caller owns
        /// the returned buffer and must free it.
        /// </summary>
        internal static char* convertString(string @string)
        {
            if (@string == null)
                return null;

            int length = @string.Length;
            if (length <= 0)
                return null;

            // The buffer gets one character more than the string: "abc" (length 3) gets 4 chars,
            // which is 8 bytes since sizeof(char) is 2.
            length = length + 1;
            char* buffer = (char*)malloc((ulong)length * sizeof(char));
            // If CopyStringToBuffer reports failure, the buffer is released here so the allocation
            // does not leak; the null check covers malloc having returned null.
            if (!CopyStringToBuffer(buffer, length, @string))
            {
                if (buffer != null)
                    free(buffer);
                return null;
            }
            return buffer;
        }

        internal static ZcadClassicCUI.eClassicUiOrient ParseToolBarOrient(ZcadCuixInterOpDatabase* database, string strToolBarOrient)
        {
            if (strToolBarOrient == null)
                return ZcadClassicCUI.eClassicUiOrient.Unknown;

            // Matching uses string.Equals(string), an ordinal, case-sensitive comparison, so "Top"
            // or " top" yield Unknown.
            ZcadClassicCUI.eClassicUiOrient orient = ZcadClassicCUI.eClassicUiOrient.Unknown;
            if (strToolBarOrient.Equals("top"))
                orient = ZcadClassicCUI.eClassicUiOrient.Top;
            else if (strToolBarOrient.Equals("bottom"))
                orient = ZcadClassicCUI.eClassicUiOrient.Bottom;
            else if (strToolBarOrient.Equals("left"))
                orient = ZcadClassicCUI.eClassicUiOrient.Left;
            else if (strToolBarOrient.Equals("right"))
                orient = ZcadClassicCUI.eClassicUiOrient.Right;
            else if (strToolBarOrient.Equals("floating"))
                orient = ZcadClassicCUI.eClassicUiOrient.Floating;
            return orient;
        }

        internal static ZcadClassicCUI.eClassicUiControl ParseControlType(ZcadCuixInterOpDatabase* database, string strControl)
        {
            if (strControl == null)
                return ZcadClassicCUI.eClassicUiControl.Unknown;

            // Uses the same exact, case-sensitive matching as ParseToolBarOrient; any name not
            // listed, including one differing only in case, maps to Unknown.
            ZcadClassicCUI.eClassicUiControl control = ZcadClassicCUI.eClassicUiControl.Unknown;
            if (strControl.Equals("LineTypeControl"))
                control = ZcadClassicCUI.eClassicUiControl.LineType;
            else if (strControl.Equals("LineWeightControl"))
                control = ZcadClassicCUI.eClassicUiControl.LineWeight;
            else if (strControl.Equals("PlotStyleControl"))
                control = ZcadClassicCUI.eClassicUiControl.PlotStyle;
            else if (strControl.Equals("LayerControl"))
                control = ZcadClassicCUI.eClassicUiControl.Layer;
            else if (strControl.Equals("OPTColorControl"))
                control = ZcadClassicCUI.eClassicUiControl.Color;
            else if (strControl.Equals("ZwBlockVisibilitiesCombo"))
                control = ZcadClassicCUI.eClassicUiControl.BlockVisibilities;
            else if (strControl.Equals("TxtStyleControl"))
                control = ZcadClassicCUI.eClassicUiControl.TextStyle;
            else if (strControl.Equals("DimStyleControl"))
                control = ZcadClassicCUI.eClassicUiControl.DimStyle;
            else if (strControl.Equals("TblStyleControl"))
                control = ZcadClassicCUI.eClassicUiControl.TableStyle;
            else if (strControl.Equals("MldStyleControl"))
                control = ZcadClassicCUI.eClassicUiControl.MLeaderStyle;
            else if (strControl.Equals("ViewControl"))
                control = ZcadClassicCUI.eClassicUiControl.View;
            else if (strControl.Equals("NamedViewControl"))
                control = ZcadClassicCUI.eClassicUiControl.NamedView;
            else if (strControl.Equals("ViewportScaleControl"))
                control = ZcadClassicCUI.eClassicUiControl.ViewportScale;
            else if (strControl.Equals("RefblknameControl"))
                control = ZcadClassicCUI.eClassicUiControl.RefBlockName;
            else if (strControl.Equals("ArrayEditNameControl"))
                control = ZcadClassicCUI.eClassicUiControl.ArrayEditName;
            else if (strControl.Equals("UndoSkinnyButtonControl"))
                control = ZcadClassicCUI.eClassicUiControl.UndoSkinnyButton;
            else if (strControl.Equals("RedoSkinnyButtonControl"))
                control = ZcadClassicCUI.eClassicUiControl.RedoSkinnyButton;
            else if (strControl.Equals("UCSControl"))
                control = ZcadClassicCUI.eClassicUiControl.Ucs;
            else if (strControl.Equals("FindTextControl"))
                control = ZcadClassicCUI.eClassicUiControl.FindText;
            else if (strControl.Equals("PointCloudDisplayControl"))
                control = ZcadClassicCUI.eClassicUiControl.PointCloudDisplay;
            else if (strControl.Equals("PointCloudCropControl"))
                control = ZcadClassicCUI.eClassicUiControl.PointCloudCrop;
            return control;
        }

        /// <summary>
        /// Does nothing when the menu or its item container is null.
        /// </summary>
        internal static void AddImageMenuItems(ZcadCuixInterOpDatabase* database, ZcUd.ImageMenu imageMenu, char* pMenuGroupName, ZcadClassicMenuItemInterOp* pChildMenuItem)
        {
            if (imageMenu == null)
                return;

            ZcUd.CuiObjectContainer items = imageMenu.ImageMenuItems;
            if (items == null)
                return;

            int count = items.ChildCount;
            for (int index = 0; index < count; index++)
            {
                ZcUd.CuiObject child = items[index];
                if (child == null)
                    continue;

                // Only children whose Name is exactly "ImageMenuItem" are forwarded; null children
                // and other names are skipped.
                string name = child.Name;
                if (name != null && name.Equals("ImageMenuItem"))
                {
                    ZcUd.ImageMenuItem imageMenuItem = (ZcUd.ImageMenuItem)child;
                    if (imageMenuItem != null)
                        AddImageMenuItem(database, imageMenuItem, pMenuGroupName, pChildMenuItem);
                }
            }
        }

        /// <summary>
        /// Null or empty input returns without touching the three ref arguments; every other path
        /// assigns all three. Only values starting with "$" are split. The "~" form is tested
        /// before "!.", so a value containing both is treated as an enable expression.
        /// </summary>
        internal static void ParseNameReference(ZcadCuixInterOpDatabase* database, string sNameRefValue, ref string sDclForEnable, ref string sDclForCheck, ref string sDisplayName)
        {
            if (string.IsNullOrEmpty(sNameRefValue))
                return;

            if (sNameRefValue.IndexOf("$") == 0)
            {
                if (sNameRefValue.Contains("~"))
                {
                    // Trace for "$(if,~)Save": markIndex is 5 and the ")" is at offset 0 after it,
                    // so end is 0+5+2 = 7, giving enable "$(if,~)" and display "Save". If no ")"
                    // follows, closeIndex is -1 and the enable part ends right after the "~".
                    int markIndex = sNameRefValue.IndexOf("~");
                    int closeIndex = sNameRefValue.Substring(markIndex + 1, sNameRefValue.Length - markIndex - 1).IndexOf(")");
                    int end = closeIndex + markIndex + 2;
                    sDclForEnable = sNameRefValue.Substring(0, end);
                    sDclForCheck = null;
                    sDisplayName = sNameRefValue.Substring(end, sNameRefValue.Length - end);
                }
                else if (sNameRefValue.Contains("!."))
                {
                    // Trace for "$(if,!.)Open": markIndex is 5 and ")" sits at offset 0 after
                    // "!.", so end is 0+5+3 = 8, giving check "$(if,!.)" and display "Open". The
                    // +3 rather than +2 skips the two-character marker.
                    int markIndex = sNameRefValue.IndexOf("!.");
                    int closeIndex = sNameRefValue.Substring(markIndex + 2, sNameRefValue.Length - markIndex - 2).IndexOf(")");
                    sDclForEnable = null;
                    int end = closeIndex + markIndex + 3;
                    sDclForCheck = sNameRefValue.Substring(0, end);
                    sDisplayName = sNameRefValue.Substring(end, sNameRefValue.Length - end);
                }
                else
                {
                    sDclForEnable = null;
                    sDclForCheck = null;
                    sDisplayName = sNameRefValue;
                }
            }
            else
            {
                // A value not starting with "$" is shown as-is, with no enable or check
                // expression.
                sDclForEnable = null;
                sDclForCheck = null;
                sDisplayName = sNameRefValue;
            }
        }

        internal static void ManagedExDimOrdinate()
        {
            // Builds a fresh Commands instance on each call and runs its EXDIMORDINATE command.
            new ZwDimOrdinate.Commands().EXDIMORDINATE();
        }

        internal static bool QueryMenuItemState(ZcadClassicMenuItemInterOp* menuItem)
        {
            return false;
        }

        internal static uint GetMenuItemText(ZcadClassicMenuItemInterOp* menuItem, char** buffer, uint bufSize)
        {
            return 0u;
        }

        internal static ZuIp.FilerStatus ConvertFilerStatus(ZcUd.FilerStatus status)
        {
            // Example: a status of 5 maps to native 5, while -1 or 14 map to 12.
            int value = (int)status;
            if (value < FirstFilerStatus || value > LastFilerStatus)
                return (ZuIp.FilerStatus)FallbackFilerStatus;
            return (ZuIp.FilerStatus)value;
        }

        internal static ZuIp.IZcadCuiManager* zuipGetCuiManager()
        {
            // Casts whatever GetCuiManagerInstance returns to the native manager interface
            // pointer.
            return (ZuIp.IZcadCuiManager*)GetCuiManagerInstance();
        }

        internal static void zuipReleaseCuiManager()
        {
            ReleaseCuiManagerInstance();
        }
    }
}
