/*
 * Cycles through a numbered set of logon images by keeping a counter in the registry and passing
 * the chosen image path to an external executable. The first argument picks the mode: "/install"
 * stores the theme folder and image total, "/reset" restarts at the first image, and "/disable" or
 * "/remove" start the executable with "lost" and exit early. With no arguments it advances the
 * stored Count, wrapping to 1 past Total. Every mode that reaches the end writes Count before
 * launching the executable.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace Logon_Screen_Spinner
{
    class Program
    {
        static void Main(string[] args)
        {
            string fol = "";
            int count = 1;
            // The existence of the SysWOW64 folder decides which install folder and executable are
            // used.
            bool x64 = false;
            if (Directory.Exists(@"C:\Windows\SysWOW64"))
            {
                x64 = true;
            }

            // CreateSubKey opens the key or creates it; Total, Theme_folder and Count persist here
            // between runs.
            RegistryKey REG = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FenbeNia\Logon_Screen_Spinner\v1\");
            if (args.Length!= 0)
            {

                if (args[0] == "/install")
                {
                    // args[1] is the theme folder and args[2] the image total, so "/install" needs
                    // both.
                    fol = args[1];
                    REG.SetValue("Total", Convert.ToInt32(args[2]));
                    REG.SetValue("Theme_folder", args[1]);
                }
                else
                {
                    if (args[0] == "/reset")
                    {
                        // The stored folder is reused while count keeps its initial 1, so rotation
                        // restarts at img1.
                        fol = (string)REG.GetValue("Theme_folder");
                    }
                    else
                    {
                        if (args[0] == "/disable" || args[0] == "/remove")
                        {
                            if (args[0] == "/remove")
                            {
                                if (x64) {
                                    //Removing Files
                                    if (Directory.Exists(@"C:\Program Files (x86)\ExpoThemes\" + args[1]))
                                    {
                                        Directory.Delete(@"C:\Program Files (x86)\ExpoThemes\" + args[1], true);
                                    }
                                }
                                else
                                {
                                    //Removing Files
                                    if (Directory.Exists(@"C:\Program Files\FenbeNia\" + args[1]))
                                    {
                                        Directory.Delete(@"C:\Program Files\FenbeNia\" + args[1], true);
                                    }
                                }
                            }
                            //Executing ecore
                            if (x64)
                            {
                                //x64
                                Process.Start(@"C:\Program Files (x86)\ExpoThemes\ecore_x64.exe", "lost");
                            }
                            else
                            {
                                //x86
                                Process.Start(@"C:\Program Files\FenbeNia\ecore_x86.exe", "lost");
                            }
                            // Returning here skips the Count update and the image launch.
                            return;
                        }
                    }
                }
            }
            else
            {
                //Execute next
                count = (int)REG.GetValue("Count") + 1;
                fol = (string)REG.GetValue("Theme_folder");
                // Example: Count 5 and Total 5 give count 6, which exceeds Total and wraps to 1.
                if (count > (int)REG.GetValue("Total"))
                {
                    count = 1;
                }
            }
            REG.SetValue("Count", count);
            // The quotes keep a folder containing spaces as one argument; folder C:\T with count 3
            // gives "C:\T\logon\img3.jpg".
            string file = "\"" + fol + @"\logon\img" + Convert.ToString(count) + ".jpg\"";
            //Execute
            if (x64)
            {
                //x64
                Process.Start(@"C:\Program Files (x86)\ExpoThemes\ecore_x64.exe", file);
            }
            else
            {
                //x86
                Process.Start(@"C:\Program Files\FenbeNia\ecore_x86.exe", file);
            }
            return;
            //Done
        }
    }
}
