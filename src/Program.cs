/*
 * Runs the update window with the download url and the main program folder as the first two
 * arguments.
 */
using System;
using System.Windows.Forms;

namespace UpadateSoft
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。参数：下载url、主程序所在目录
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new UpdateFrm(args[0], args[1]));
        }
    }
}
