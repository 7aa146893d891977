using System;
using comlib.common;
using GalroVia.Biz;
using GalroVia.Helpers;

// Usage: GalroViaExample.exe <serverUrl> <loginName> <password> <companyId> <searchCode> <keyName> <word>...
// Prints the suggestions the server answers for each word.
class Program
{
    static void Main(string[] args)
    {
        SysMacro.BellatroServerRealUrl = args[0];
        var config = new Config();
        config.userInfo.LoginName = args[1];
        config.userInfo.Password = args[2];
        config.userInfo.CompanyId = args[3];
        new QueryBiz(config);
        for (int i = 6; i < args.Length; i++)
        {
            Console.WriteLine(args[i] + " => " + HttpHelper.GetQueryData(args[4], args[5], args[i]));
        }
    }
}
