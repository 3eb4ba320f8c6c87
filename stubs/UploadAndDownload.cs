// Replacement for the downloader plug-in (UploadAndDownload): the members uploadHS calls.
using System;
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

    public class Data
    {
        public byte[] bytes;
    }

    public void Download(string url, bool save, bool fromDisk)
    {
    }

    public void UploadFile(string phpUrl, string folder, string file)
    {
    }
}
