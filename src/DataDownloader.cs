/*
 * Downloads the JSON data for each configured language and the style files into folders under
 * StreamingAssets, as a chain of Unity coroutines run on the shared CoroutineObject. Setup fetches
 * fr first, then each other language, then the styles, and each step waits for the previous one to
 * finish. Every downloaded file is named with the current yyyyMMdd stamp. The static noError flag
 * is reset before each batch and ANDed with each request result, and it decides whether files
 * without today's stamp are deleted afterwards, so older copies survive any failed or skipped
 * download.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System;

public class DataDownloader
{
    /// <summary>
    /// When true, Setup returns at once and the folders keep whatever files they already hold.
    /// </summary>
    public static bool ignoreDownload = false;

    /// <summary>
    /// Shared between a batch and DownloadFiles: set true before a batch, cleared by any failed
    /// request or by a skipped download, and read by the cleanup loops.
    /// </summary>
    private static bool noError = true;

    public static IEnumerator Setup()
    {
        if (ignoreDownload)
        {
            yield break;
        }
        var languages = Config.Flux.GetLanguages();
        yield return CoroutineObject.GetInstance().StartCoroutine(DownloadLanguage());
        // fr was already fetched by the parameterless call above; removing it from the list keeps
        // it from being downloaded twice.
        languages.Remove("fr");
        for (var i = 0; i < languages.Count; i++)
        {
            yield return CoroutineObject.GetInstance().StartCoroutine(DownloadLanguage(languages[i]));
        }

        //downloadStyle
        yield return CoroutineObject.GetInstance().StartCoroutine(DownloadStyles());
    }

    private static IEnumerator DownloadLanguage(string language = "fr")
    {
        LoadingManager.SetInfo("Chargements des langues (" + language + ")");
        var jsonDirPath = Path.Combine(Application.streamingAssetsPath, "json-" + language);

        Directory.CreateDirectory(jsonDirPath);

        noError = true;
        List<string> urlData = Config.Flux.GetDataUrl(language);
        if (urlData.Count == 0)
        {
            yield break;
        }

        // A demo machine that already has files keeps them without downloading; other machines, or
        // an empty folder, always download.
        if (!Config.IsDemoMachine() || Directory.GetFiles(jsonDirPath).Length == 0)
        {
            //download data
            yield return CoroutineObject.GetInstance().StartCoroutine(DownloadFiles(jsonDirPath, urlData));
        }
        else
        {
            // Nothing new was written, so marking an error keeps the cleanup below from deleting
            // the existing files.
            noError = false;
        }


        //delete old data
        var filesToDelete = new List<string>();
        string dateString = DateTime.Now.ToString("yyyyMMdd");
        foreach (var file in Directory.GetFiles(jsonDirPath))
        {
            // Deletion happens only when every request of the batch succeeded; a file named
            // yyyyMMdd_data_0.json with an earlier stamp is removed, while one with today's stamp
            // stays.
            if (!Path.GetFileName(file).StartsWith(dateString) && noError)
            {
                filesToDelete.Add(file);
            }
        }
        foreach (var file in filesToDelete)
        {
            File.Delete(file);
        }
    }
    private static IEnumerator DownloadFiles(string dirTarget, List<string> urls, string nameFile = "_data_")
    {
        LoadingManager.isDownloading = true;
        // Seconds per request. With an empty target folder there is no earlier copy to fall back
        // on, so the limit is raised to int.MaxValue to let the first download finish.
        var timeOut = 60;
        if (Directory.GetFiles(dirTarget).Length == 0)
        {
            timeOut = int.MaxValue;
        }
        int urlIndex = 0;
        foreach (var urlData in urls)
        {
            // Double quotes are stripped from each configured URL before it is used.
            var url = urlData.Replace("\"", string.Empty);
            if (UtilsProd.IsProduction())
            {
                url += "?ping=true";
            }
            UnityEngine.Debug.Log("urls : " + url);
            LoadingManager.SetInfo("Téléchargements des données (00%)");
            yield return null;
            using var webRequest = UnityWebRequest.Get(url);
            webRequest.timeout = timeOut;
            var waiter = webRequest.SendWebRequest();
            while (!waiter.isDone)
            {
                // The progress fraction is shown as a percentage; for example, 0.42 is shown as
                // 42%.
                LoadingManager.SetInfo("Téléchargements des données (" + waiter.progress.ToString("00%") + ")");
                yield return null;
            }

            // A single failure keeps noError false for the rest of the batch.
            noError &= webRequest.result == UnityWebRequest.Result.Success;
            string dateString = DateTime.Now.ToString("yyyyMMdd");
            // Files are numbered by their position in urls, so the second URL of a language
            // becomes yyyyMMdd_data_1.json; a failed URL leaves its number unused.
            var filename = dateString + nameFile + urlIndex.ToString() + ".json";
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                LoadingManager.SetInfo("Ecritures des fichiers");
                yield return null;
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                File.WriteAllText(Path.Combine(dirTarget, filename), webRequest.downloadHandler.text);
                stopWatch.Stop();

                UnityEngine.Debug.Log("Ecritures des fichiers : " + stopWatch.ElapsedMilliseconds.ToString() + "ms");
                yield return null;
            }
            else
            {
                UnityEngine.Debug.LogError($"Erreur lors du chargement du fichier de données {url} : {webRequest.error}");
            }

            urlIndex++;
        }
        LoadingManager.isDownloading = false;
    }

    private static IEnumerator DownloadStyles()
    {
        LoadingManager.SetInfo("Chargements des styles");
        var jsonDirPath = Path.Combine(Application.streamingAssetsPath, "project_styles");
        Directory.CreateDirectory(jsonDirPath);
        var urls = Config.Styles();
        if (urls.Count == 0)
        {
            yield break;
        }

        yield return null;
        noError = true;
        if (!Config.IsDemoMachine() || Directory.GetFiles(jsonDirPath).Length == 0)
        {
            yield return CoroutineObject.GetInstance().StartCoroutine(DownloadFiles(jsonDirPath, urls, "_styles_"));
        }
        else
        {
            noError = false;
        }

        //delete old data
        var filesToDelete = new List<string>();

        string dateString = DateTime.Now.ToString("yyyyMMdd");
        foreach (var file in Directory.GetFiles(jsonDirPath))
        {
            if (!Path.GetFileName(file).StartsWith(dateString) && noError)
            {
                filesToDelete.Add(file);
            }
        }
        for (var i = 0; i < filesToDelete.Count; i++)
        {
            File.Delete(filesToDelete[i]);
        }
    }
}
