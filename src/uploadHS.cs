/*
 * Syncs the local player.es3 with a web server through an UploadAndDownload instance spawned from
 * downloaderSpawn. Download fetches the user's server copy, and OnSavedToDisk reloads the save
 * once it is written. A progress report of exactly 0 arms a one-second buffer. If no other report
 * clears it, Update replaces the downloader and uploads the local file to the user's folder
 * instead. Progress callbacks show the sync icon, and completion callbacks hide it.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class uploadHS : MonoBehaviour
{
    public string fileUrlForUpload;
    public string fileUrlForDownload = "http://www.games.example/Profiles/";

    public string folderUrlForUpload = "My Uploads";
    public string phpUrlForUpload = "http://www.games.example/upload_file.php";

    public bool fromDisk;
    public globalManager manager;

    public Transform downloaderSpawn;
    public UploadAndDownload downloader;

    private float percentage;

    #region -- sync
    public Image syncImage;
    public Sprite[] syncSprites;
    #endregion


    private float downloadBuffer;

    /// <summary>
    /// Handlers are static events, so they are attached at each enable, also the first one,
    /// which runs before Start creates the downloader.
    /// </summary>
    private void OnEnable()
    {
        UploadAndDownload.onDownloadComplete += OnDownloadComplete;
        UploadAndDownload.onUploadComplete += OnUploadComplete;
        UploadAndDownload.onProgress += OnProgress;
        UploadAndDownload.onUploadProgress += OnUploadProgress;
        UploadAndDownload.onSaved += OnSavedToDisk;
    }

    private void OnDisable()
    {
        UploadAndDownload.onDownloadComplete -= OnDownloadComplete;
        UploadAndDownload.onUploadComplete -= OnUploadComplete;
        UploadAndDownload.onProgress -= OnProgress;
        UploadAndDownload.onUploadProgress -= OnUploadProgress;
        UploadAndDownload.onSaved -= OnSavedToDisk;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Download and UploadFile use downloader, so they must not run before this Start.
        downloader = Instantiate(downloaderSpawn, Vector3.zero, Quaternion.identity).GetComponent<UploadAndDownload>();
        downloader.downloadDirectory = Application.persistentDataPath;
        fileUrlForUpload = Application.persistentDataPath + "/player.es3";
    }

    private void Update()
    {
        // The countdown fires only when the buffer drops strictly below zero, then resets to 0.
        // For example, from 1 at 60 fps it fires after about 60 frames.
        if (downloadBuffer > 0)
        {
            downloadBuffer -= Time.deltaTime;
            if (downloadBuffer < 0)
            {
                downloadBuffer = 0;
                manager.MessageToPlayer("Initiating Profile!");
                syncImage.gameObject.SetActive(false);
                // Replacing the downloader drops whatever the old one was transferring, so the
                // upload's busy check sees an idle instance.
                Destroy(downloader.gameObject);
                downloader = Instantiate(downloaderSpawn, Vector3.zero, Quaternion.identity).GetComponent<UploadAndDownload>();
                downloader.downloadDirectory = Application.persistentDataPath;
                UploadFile(fileUrlForUpload);
            }
        }
    }

    #region -- functions --
    public void UploadFile(string fileUrl)
    {
        // Rebuilt from manager.userName on each call. For user X, the upload goes to
        // Profiles/X/GameSaves/PSLStand, and Download reads from the base URL +
        // X/GameSaves/PSLStand/player.es3.
        folderUrlForUpload = "Profiles/" + manager.userName + "/GameSaves/PSLStand";
        // Don't allow starting upload if still in progress
        if (!downloader.IsDownloading && !downloader.IsUploading)
        {
            // If the downloader is busy, the call does nothing and does not retry.
            downloader.UploadFile(phpUrlForUpload, folderUrlForUpload, fileUrl);
        }
    }
    #endregion

    #region -- Download --
    public void Download()
    {
        syncImage.gameObject.SetActive(true);

        string str = fileUrlForDownload + manager.userName + "/GameSaves/PSLStand/player.es3";
        downloader.Download(str, true, fromDisk);
        manager.MessageToPlayer("Syncing " + manager.userName);
    }
    #endregion

    #region -- Callback --
    void OnError(string error)
    {
        downloadBuffer = 1;
    }
    void OnProgress(float progress)
    {

        percentage = progress * 100;
        // Exactly 0 arms the one-second fallback; any other value cancels it.
        if (progress == 0)
        {
            downloadBuffer = 1;
        }
        else
        {
            downloadBuffer = 0;
        }

        syncImage.gameObject.SetActive(true);
    }
    void OnUploadProgress(float progress)
    {
        syncImage.gameObject.SetActive(true);
    }

    void OnDownloadComplete(UploadAndDownload.Data data)
    {
        syncImage.gameObject.SetActive(false);
        manager.MessageToPlayer(manager.userName + "'s Synced...");
        percentage = 100;
        // Clearing the buffer stops a pending fallback upload.
        downloadBuffer = 0;

        syncImage.gameObject.SetActive(false);
    }
    void OnUploadComplete(string msg)
    {
        syncImage.gameObject.SetActive(false);

        syncImage.gameObject.SetActive(false);
    }

    void OnSavedToDisk(string path)
    {
        manager.MessageToPlayer(manager.userName + " Synced...");
        // Loads the save again after the downloaded file is reported as written to disk.
        manager.save.Load();
    }
    #endregion
}
