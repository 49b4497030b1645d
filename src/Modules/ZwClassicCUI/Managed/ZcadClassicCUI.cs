/*
 * Converts CUIX image-menu items into malloc'ed ZcadClassicMenuItemInterOp nodes, appended under a
 * parent node as a first-child, next-sibling tree. It also keeps one lazily allocated CUI manager
 * block, shared between the get and release calls. Off Windows, the module initializer points the
 * ucrtbase import used for malloc and free at libc.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZwCui
{
    internal static class ZcadClassicCUI
    {
        /// <summary>
        /// Unknown comes first, so a default or zeroed value reads as Unknown.
        /// </summary>
        internal enum eClassicUiOrient
        {
            Unknown,
            Top,
            Bottom,
            Left,
            Right,
            Floating
        }

        internal enum eClassicUiControl
        {
            Unknown,
            LineType,
            LineWeight,
            PlotStyle,
            Layer,
            Color,
            BlockVisibilities,
            TextStyle,
            DimStyle,
            TableStyle,
            MLeaderStyle,
            View,
            NamedView,
            ViewportScale,
            RefBlockName,
            ArrayEditName,
            UndoSkinnyButton,
            RedoSkinnyButton,
            Ucs,
            FindText,
            PointCloudDisplay,
            PointCloudCrop
        }
    }

    /// <summary>
    /// Has no fields and is only handled by pointer; AddImageMenuItem just forwards it to
    /// ParseNameReference.
    /// </summary>
    internal struct ZcadCuixInterOpDatabase
    {
    }

    /// <summary>
    /// Each string field points to a NUL-terminated UTF-16 buffer or is null. A node's children are
    /// a singly linked list that starts at FirstChild and runs through NextSibling.
    /// </summary>
    internal unsafe struct ZcadClassicMenuItemInterOp
    {
        internal char* MenuGroupName;
        internal char* DisplayText;
        internal char* DclForEnable;
        internal char* DclForCheck;
        internal char* Macro;
        internal ZcadClassicMenuItemInterOp* FirstChild;
        internal ZcadClassicMenuItemInterOp* NextSibling;
    }

    internal static unsafe partial class Native
    {
        /// <summary>
        /// Null until the first GetCuiManagerInstance, and null again after
        /// ReleaseCuiManagerInstance.
        /// </summary>
        private static void* cuiManager;

        // malloc and free come from ucrtbase.dll on Windows; elsewhere from the C library.
        [ModuleInitializer]
        internal static void ResolveCRuntime()
        {
            // Returning IntPtr.Zero leaves every other library, and ucrtbase on Windows, to the
            // runtime's default lookup.
            NativeLibrary.SetDllImportResolver(typeof(Native).Assembly, (name, assembly, path) =>
                name == "ucrtbase.dll" && !OperatingSystem.IsWindows() ? NativeLibrary.Load("libc.so.6") : IntPtr.Zero);
        }

        private static bool CopyStringToBuffer(char* buffer, int length, string @string)
        {
            if (buffer == null || length < @string.Length + 1)
                return false;

            for (int index = 0; index < @string.Length; index++)
                buffer[index] = @string[index];
            buffer[@string.Length] = '\0';
            return true;
        }

        /// <summary>
        /// The group name pointer is stored as given, not copied, so every child shares the
        /// caller's buffer. If malloc fails, the item is skipped without any signal.
        /// </summary>
        internal static void AddImageMenuItem(ZcadCuixInterOpDatabase* database, ZcUd.ImageMenuItem imageMenuItem, char* pMenuGroupName, ZcadClassicMenuItemInterOp* pChildMenuItem)
        {
            string sDclForEnable = null;
            string sDclForCheck = null;
            string sDisplayName = null;
            ParseNameReference(database, imageMenuItem.NameRef, ref sDclForEnable, ref sDclForCheck, ref sDisplayName);

            // malloc memory is uninitialised. The whole-struct assignment below also nulls
            // FirstChild and NextSibling, which list walks need in order to find an end.
            ZcadClassicMenuItemInterOp* menuItem = (ZcadClassicMenuItemInterOp*)malloc((ulong)sizeof(ZcadClassicMenuItemInterOp));
            if (menuItem == null)
                return;

            *menuItem = new ZcadClassicMenuItemInterOp
            {
                MenuGroupName = pMenuGroupName,
                DisplayText = convertString(sDisplayName),
                DclForEnable = convertString(sDclForEnable),
                DclForCheck = convertString(sDclForCheck),
                Macro = convertString(imageMenuItem.Macro)
            };

            // last addresses the link slot itself, so an empty list fills FirstChild and a longer
            // one fills the final NextSibling. A third item walks FirstChild, first.NextSibling
            // and second.NextSibling, which keeps insertion order.
            ZcadClassicMenuItemInterOp** last = &pChildMenuItem->FirstChild;
            while (*last != null)
                last = &(*last)->NextSibling;
            *last = menuItem;
        }

        internal static void* GetCuiManagerInstance()
        {
            if (cuiManager == null)
                cuiManager = malloc((ulong)sizeof(ZuIp.IZcadCuiManager));
            return cuiManager;
        }

        /// <summary>
        /// Clearing the field makes the next Get allocate a fresh block. A second release passes
        /// null to free, which C's free ignores.
        /// </summary>
        internal static void ReleaseCuiManagerInstance()
        {
            free(cuiManager);
            cuiManager = null;
        }
    }
}
