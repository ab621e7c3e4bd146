/*
 * Installs a font file system-wide on Windows by copying it into the Windows Fonts folder and
 * registering it under the machine font registry key, each step through an elevated cmd.exe call.
 */
using System;

using System.IO;
using userInterface;
using UnityEngine;
using System.Diagnostics;


class FontManager
{
    #region FONTS

    static internal void InstallFont(string fontFile)
    {
        // Nothing happens if a file of that name is already in the system Fonts folder or the
        // source is missing.
        if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), Path.GetFileName(fontFile))) || !File.Exists(fontFile))
        {
            return;
        }
        else
        {
            // A quote would end the quoted argument and % would expand environment variables in
            // cmd.
            if (fontFile.IndexOfAny(new char[] { '"', '%' }) >= 0)
            {
                UnityEngine.Debug.LogError("Font path contains characters that cannot be passed to the command line");
                return;
            }

            LaunchCmd(string.Format("copy /Y \"{0}\" \"%WINDIR%\\Fonts\" ", (fontFile)));

            FileInfo info = new FileInfo(fontFile);
            LaunchCmd(string.Format("reg add \"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Fonts\" /v \"{0}\" /t REG_SZ /d \"{1}\" /f", Path.GetFileNameWithoutExtension(fontFile), info.Name));

            UnityEngine.Debug.LogWarning("Font installed but not visible before a computer or session restart");
        }
    }

    public static void LaunchCmd(string pCmd)
    {
        // The runas verb requests elevation and needs UseShellExecute; the process is not waited
        // for, only its handle released.
        var startInfo = new ProcessStartInfo("cmd.exe") { Arguments = string.Format("/c {0}", pCmd) };
        UnityEngine.Debug.Log(startInfo.Arguments);
        startInfo.UseShellExecute = true;
        startInfo.Verb = "runas";
        System.Diagnostics.Process.Start(startInfo)?.Dispose();
    }
    #endregion
}
