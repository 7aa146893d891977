using System;
using System.IO;
using BellatroPublicLib.Models;
using CyleVia;

// Usage: CyleViaExample.exe <endpoint> <accessKey> <secretKey> <bucket> <file> [securityToken]
// Uploads the file, reads its metadata, downloads it beside it as <file>.download, deletes it.
class Program
{
    static void Main(string[] args)
    {
        var helper = new HwcFileHelper(args[1], args[2], args[0], args.Length > 5 ? args[5] : null);
        string objectName = Path.GetFileName(args[4]);
        Print("UploadFile", helper.UploadFile(args[3], objectName, args[4]));
        Print("GetObjMetaData", helper.GetObjMetaData(args[3], objectName));
        Print("DownloadObj", helper.DownloadObj(args[3], objectName, args[4] + ".download"));
        Print("DeleteObj", helper.DeleteObj(args[3], objectName));
    }

    static void Print(string name, ActionResult result)
    {
        Console.WriteLine(name + ": IsSuccess=" + result.IsSuccess + " request_id=" + result.request_id + " keyResource=" + result.keyResource);
        Console.WriteLine("  " + string.Join(" | ", result.Messages));
    }
}
