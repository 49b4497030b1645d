/*
 * Calls Native's interop members directly, often with null database pointers. The tests check
 * string conversion, parsing, menu conversion, status mapping, manager lifetime and the ordinate
 * command. Drawing.ModelSpace and Console input are static, so tests that use them set them up
 * themselves.
 */
using System;
using System.IO;
using Xunit;
using ZcDb;
using ZwCui;

public unsafe class NativeTests
{
    [Fact]
    public void ConvertStringCopiesWithItsNulAndGivesNullForNothing()
    {
        // "Grid" has length 4, so index 4 must hold the terminating NUL. Null and "" both give a
        // null pointer, not an empty buffer.
        char* buffer = Native.convertString("Grid");
        Assert.Equal("Grid", new string(buffer));
        Assert.Equal('\0', buffer[4]);
        Assert.True(Native.convertString(null) == null);
        Assert.True(Native.convertString("") == null);
    }

    [Fact]
    public void ToolBarOrientAndControlTypeAreParsed()
    {
        // Lower-case "left" still maps to Left, while an unmatched or null name gives Unknown.
        Assert.Equal(ZcadClassicCUI.eClassicUiOrient.Left, Native.ParseToolBarOrient(null, "left"));
        Assert.Equal(ZcadClassicCUI.eClassicUiOrient.Unknown, Native.ParseToolBarOrient(null, "middle"));
        Assert.Equal(ZcadClassicCUI.eClassicUiOrient.Unknown, Native.ParseToolBarOrient(null, null));
        Assert.Equal(ZcadClassicCUI.eClassicUiControl.Color, Native.ParseControlType(null, "OPTColorControl"));
        Assert.Equal(ZcadClassicCUI.eClassicUiControl.Unknown, Native.ParseControlType(null, "Nothing"));
        Assert.Equal(ZcadClassicCUI.eClassicUiControl.Unknown, Native.ParseControlType(null, null));
    }

    /// <summary>
    /// A leading expression that yields ~ becomes the enable string, one that yields !. becomes the
    /// check string, and the rest is the display name.
    /// </summary>
    [Theory]
    [InlineData("$(if,$(getvar,tilemode),~)Layout", "$(if,$(getvar,tilemode),~)", null, "Layout")]
    [InlineData("$(if,$(getvar,gridmode),!.)Grid", null, "$(if,$(getvar,gridmode),!.)", "Grid")]
    [InlineData("Snap", null, null, "Snap")]
    public void NameReferenceIsSplit(string label, string enable, string check, string display)
    {
        // The outputs start as "", so a null result shows that absent parts are overwritten, not
        // left alone.
        string sDclForEnable = "", sDclForCheck = "", sDisplayName = "";
        Native.ParseNameReference(null, label, ref sDclForEnable, ref sDclForCheck, ref sDisplayName);
        Assert.Equal((enable, check, display), (sDclForEnable, sDclForCheck, sDisplayName));
    }

    [Fact]
    public void ImageMenuItemsBecomeClassicChildrenInOrder()
    {
        ZcUd.ImageMenu menu = new ZcUd.ImageMenu();
        menu.ImageMenuItems.Add(new ZcUd.ImageMenuItem("$(if,$(getvar,gridmode),!.)Grid", "^C^C_grid"));
        // A plain CuiObject between items is skipped, so Layout becomes the second child.
        menu.ImageMenuItems.Add(new ZcUd.CuiObject("ImageMenu"));
        menu.ImageMenuItems.Add(new ZcUd.ImageMenuItem("$(if,$(getvar,tilemode),~)Layout", "^C^C_layout"));
        ZcadClassicMenuItemInterOp parent = default;
        char* group = Native.convertString("ACAD");

        // A null menu adds nothing.
        Native.AddImageMenuItems(null, null, group, &parent);
        Assert.True(parent.FirstChild == null);

        Native.AddImageMenuItems(null, menu, group, &parent);
        ZcadClassicMenuItemInterOp* first = parent.FirstChild, second = first->NextSibling;
        // Absent parts read back as "" because new string on a null pointer is empty.
        Assert.Equal(("ACAD", "Grid", "", "$(if,$(getvar,gridmode),!.)", "^C^C_grid"), Text(first));
        Assert.Equal(("ACAD", "Layout", "$(if,$(getvar,tilemode),~)", "", "^C^C_layout"), Text(second));
        Assert.True(second->NextSibling == null && first->FirstChild == null);
    }

    private static (string, string, string, string, string) Text(ZcadClassicMenuItemInterOp* item) =>
        (new string(item->MenuGroupName), new string(item->DisplayText), new string(item->DclForEnable), new string(item->DclForCheck), new string(item->Macro));

    [Fact]
    public void FilerStatusOutsideItsRangeFallsBack()
    {
        // An in-range value keeps its number, while 14 comes back as 12.
        Assert.Equal(5, (int)Native.ConvertFilerStatus((ZcUd.FilerStatus)5));
        Assert.Equal(12, (int)Native.ConvertFilerStatus((ZcUd.FilerStatus)14));
    }

    [Fact]
    public void LoadEntryAndOneCuiManager()
    {
        Assert.True(Native.zcrxDelegatedLoadEntry());
        ZuIp.IZcadCuiManager* manager = Native.zuipGetCuiManager();
        // Repeated gets return the same pointer until a release.
        Assert.True(manager != null && manager == Native.zuipGetCuiManager());
        Native.zuipReleaseCuiManager();
        // After a release, a get allocates again. The last release leaves the field null for later
        // tests.
        Assert.True(Native.zuipGetCuiManager() != null);
        Native.zuipReleaseCuiManager();
    }

    [Fact]
    public void ExDimOrdinateAddsTheDatumThatTheLeaderPicks()
    {
        // The first run, (1,2) to (1,9), has dy 7 > dx 0, so it gives an X datum measuring 1. The
        // second, (3,4) to (10,4.5), has dx 7 > dy 0.5, so it gives a Y datum measuring 4. The
        // third reads an empty line and adds nothing.
        Drawing.ModelSpace.Clear();
        Console.SetIn(new StringReader("1,2\n1,9\n3,4\n10,4.5\n\n"));
        Native.ManagedExDimOrdinate();
        Native.ManagedExDimOrdinate();
        Native.ManagedExDimOrdinate();
        Assert.Equal(2, Drawing.ModelSpace.Count);
        Assert.Equal((true, 1.0), (Drawing.ModelSpace[0].UsingXAxis, Drawing.ModelSpace[0].Measurement));
        Assert.Equal((false, 4.0), (Drawing.ModelSpace[1].UsingXAxis, Drawing.ModelSpace[1].Measurement));
    }
}
