// Replacement for the downloader plug-in (UploadAndDownload): the members uploadHS calls, over real
// HTTP. The requests run on background tasks; their events wait in a queue and are raised from
// Update, on the frame loop, as the plug-in raises them on Unity's main thread. The host runs frames
// faster than real time, so Update first awaits the request in flight (up to 10 s): the local server
// answers within a frame, and uploadHS's one-second timer fires only when a download fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UploadAndDownload : MonoBehaviour
{
    public static event Action<Data> onDownloadComplete;
    public static event Action<string> onUploadComplete;
    public static event Action<float> onProgress;
    public static event Action<float> onUploadProgress;
    public static event Action<string> onSaved;

    public string downloadDirectory;

    public bool IsDownloading { get; private set; }
    public bool IsUploading { get; private set; }

    static HttpClient client = new HttpClient();
    List<Action> events = new List<Action>();      //raised at the next Update
    Task pending = Task.CompletedTask;              //the request in flight

    public class Data
    {
        public byte[] bytes;
    }

    void Update()
    {
        pending.Wait(TimeSpan.FromSeconds(10));
        Action[] due;
        lock (events)
        {
            due = events.ToArray();
            events.Clear();
        }
        foreach (Action raise in due) raise();
    }

    void Raise(Action raise)
    {
        lock (events) events.Add(raise);
    }

    /// <summary>
    /// Progress 0 as it starts, the fraction as bytes arrive, then the data; with save the file
    /// is written under downloadDirectory by the URL's file name. A failed download raises nothing
    /// more. fromDisk (the plug-in's disk cache) is not kept: every download goes to the web.
    /// </summary>
    public void Download(string url, bool save, bool fromDisk)
    {
        IsDownloading = true;
        Raise(() => onProgress?.Invoke(0));
        pending = Task.Run(async () =>
        {
            try
            {
                string path = Path.Combine(downloadDirectory, Path.GetFileName(new Uri(url).LocalPath));
                using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    long length = response.Content.Headers.ContentLength ?? 0;
                    Stream stream = await response.Content.ReadAsStreamAsync();
                    var bytes = new MemoryStream();
                    byte[] buffer = new byte[8192];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        bytes.Write(buffer, 0, read);
                        // An unknown length counts as done, so the progress is never taken for a stalled start
                        float fraction = length > 0 ? (float)bytes.Length / length : 1;
                        Raise(() => onProgress?.Invoke(fraction));
                    }
                    var data = new Data { bytes = bytes.ToArray() };
                    // The file is written on the frame loop, where the game reads and writes its saves
                    Raise(() =>
                    {
                        IsDownloading = false;
                        onDownloadComplete?.Invoke(data);
                        if (save)
                        {
                            File.WriteAllBytes(path, data.bytes);
                            onSaved?.Invoke(path);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Raise(() =>
                {
                    IsDownloading = false;
                    Debug.Log("Download failed: " + url + " (" + e.Message + ")");
                });
            }
        });
    }

    /// <summary>
    /// Posts the file with a folder field, as upload_file.php takes it. The file is read at the next
    /// Update, so every save made during this frame goes with it.
    /// </summary>
    public void UploadFile(string phpUrl, string folder, string file)
    {
        IsUploading = true;
        Raise(() =>
        {
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(file);
            }
            catch (Exception e)
            {
                IsUploading = false;
                Debug.Log("Upload failed: " + file + " (" + e.Message + ")");
                return;
            }
            onUploadProgress?.Invoke(0);
            pending = Task.Run(async () =>
            {
                try
                {
                    var form = new MultipartFormDataContent();
                    form.Add(new StringContent(folder), "folder");
                    form.Add(new ByteArrayContent(bytes), "file", Path.GetFileName(file));
                    using (HttpResponseMessage response = await client.PostAsync(phpUrl, form))
                    {
                        response.EnsureSuccessStatusCode();
                        string reply = await response.Content.ReadAsStringAsync();
                        Raise(() =>
                        {
                            IsUploading = false;
                            onUploadProgress?.Invoke(1);
                            onUploadComplete?.Invoke(reply);
                        });
                    }
                }
                catch (Exception e)
                {
                    Raise(() =>
                    {
                        IsUploading = false;
                        Debug.Log("Upload failed: " + phpUrl + " (" + e.Message + ")");
                    });
                }
            });
        });
    }
}
