// Plays ZWCAD's part: loads the module, turns a small CUIX image menu into classic items,
// runs EXDIMORDINATE for each pair of points typed, then unloads.
using System;
using ZcDb;
using ZwCui;

// The classic items hang off a stack-allocated parent and are read back through their char
// pointers, so the whole body runs in an unsafe block. The command loop depends on each successful
// run adding exactly one entry to Drawing.ModelSpace.
unsafe
{
    Console.WriteLine($"Loaded: {Native.zcrxDelegatedLoadEntry()}; CUI manager: 0x{(ulong)Native.zuipGetCuiManager():x}");

    ZcUd.ImageMenu menu = new ZcUd.ImageMenu();
    menu.ImageMenuItems.Add(new ZcUd.ImageMenuItem("$(if,$(getvar,gridmode),!.)Grid", "^C^C_grid"));
    menu.ImageMenuItems.Add(new ZcUd.ImageMenuItem("Snap", "^C^C_snap"));
    // A plain CuiObject is not an ImageMenuItem, so the conversion leaves it out and only two
    // children are printed.
    menu.ImageMenuItems.Add(new ZcUd.CuiObject("ImageMenu"));

    ZcadCuixInterOpDatabase database = default;
    ZcadClassicMenuItemInterOp parent = default;
    Native.AddImageMenuItems(&database, menu, Native.convertString("ACAD"), &parent);
    // A null enable or check pointer prints as '' because new string on a null char* gives an
    // empty string.
    for (ZcadClassicMenuItemInterOp* item = parent.FirstChild; item != null; item = item->NextSibling)
        Console.WriteLine($"[{new string(item->MenuGroupName)}] {new string(item->DisplayText)}: enable '{new string(item->DclForEnable)}', check '{new string(item->DclForCheck)}', macro '{new string(item->Macro)}'");

    for (int added = 0; ; added++)
    {
        Native.ManagedExDimOrdinate();
        Console.WriteLine();
        // An unchanged count means the run was cancelled and the loop ends. For example, added is
        // 1 and the count is still 1 after an empty line. Otherwise the new dimension sits at
        // index added.
        if (Drawing.ModelSpace.Count == added)
            break;
        Console.WriteLine(Drawing.ModelSpace[added]);
    }

    // The CUI manager fetched for the first message is released before the module unloads.
    Native.zuipReleaseCuiManager();
    Native.zcrxDelegatedUnloadEntry();
    Console.WriteLine("Unloaded.");
}
