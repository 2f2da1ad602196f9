// Stand-in for the company directory and the company HR server: dotnet run --project stubs/HrServer -- --urls http://127.0.0.1:8401
using System;
using System.IO;

namespace HrServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            HrServerApp.Build(args, Path.Combine(AppContext.BaseDirectory, "seed.json")).Run();
        }
    }
}
