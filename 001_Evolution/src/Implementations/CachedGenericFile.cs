using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using Object = System.Object;
using Task = Evolution.Common.Task;

namespace Evolution.Implementations {
    /// <summary>
    /// Class CachedGenericFile. This class lets you load generic files from the cache. To implement the Loading functionallity you need 
    /// to implement the method LoadFromCache(), which is called after the file is ready to load. Here you can create the Object type you 
    /// whant to use with this framework. 
    /// </summary>
    public class CachedGenericFile : ICachedData
    {
        public virtual FileType Type
        {
            get { return FileType.Undefined; }
        }

        /// <summary>
        /// Exactly one of these fires per download: Loaded, DownloadFailed, or
        /// InsufficientDiskSpace when the disk is full.
        /// </summary>
        private event Action _loaded;
        private event Action _insufficientDiskSpace;
        private event Action _downloadFailed; 
        public string Filename { get; private set; }
        public string Path { get; private set; }

        public string FullPath
        {
            get { return System.IO.Path.Combine(Path, Filename); }
        }

        public float Progress { get; private set; }

        public bool IsReady
        {
            // Checks disk rather than download state, so it is true while an older copy is being
            // replaced only until it is deleted.
            get { return File.Exists(System.IO.Path.Combine(Path, Filename)); }
        }

        public bool IsLoading { get; private set; }

        public event Action Loaded
        {
            add { _loaded += value; }

            remove { _loaded -= value; }
        }

        public event Action DownloadFailed
        {
            add { _downloadFailed += value; }

            remove { _downloadFailed -= value; }
        }

        public event Action InsufficentDiskSpace
        {
            add { _insufficientDiskSpace += value; }

            remove { _insufficientDiskSpace -= value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CachedGenericFile"/> class.
        /// </summary>
        /// <param name="path">Path in the application data directory, where all the files are located without a trailing slash. 
        /// You omit the prefix like Application.PersistentDataPath.</param>
        /// <param name="filename">The filename.</param>
        public CachedGenericFile(string path, string filename)
        {
            Path = path;
            Filename = filename;
        }

        /// <summary>
        /// Loads from cache.
        /// </summary>
        /// <returns>System.Object.</returns>
        public virtual Object LoadFromCache()
        {
            Debug.LogError("No object could be returned!");
            return null;
        }

        /// <summary>
        /// Downloads the and cache. This method downloads the cachedGenericFile.
        /// </summary>
        /// <param name="url">The url which should be called to load the file .</param>
        /// <returns>IEnumerator.</returns>
        public IEnumerator DownloadAndCache(string url)
        {
            // Parsing first makes a malformed url throw before any directory is created or
            // IsLoading is set.
            Uri        uri        = new Uri(url);

            // Creates the directory and any missing parents; an existing directory is not an
            // error.
            Directory.CreateDirectory(Path);

            IsLoading = true;

            Debug.Log("Trying to download file from " + url);

            using (WWW www = new WWW(url))
            {
                // Progress runs from 0 to 1 and is updated once per frame until the request
                // finishes.
                while (!www.isDone)
                {
                    Progress = www.progress;
                    yield return null;
                }

                Debug.Log("Finished downloading file from " + url);

                if (www.error != null)
                {
                    Debug.LogError("Failed to get file from " + url + "\nError: " + www.error);
                    IsLoading = false;
                    if(_downloadFailed != null) _downloadFailed();
                    yield break;
                }

                bool failedToCache = false;
                string destination = System.IO.Path.Combine(Path, Filename);

                try
                {
                    // The old copy is deleted before writing, so a failed write leaves no cached
                    // file at all.
                    if (File.Exists(destination)) File.Delete(destination);
                    File.WriteAllBytes(destination, www.bytes);
                }
                catch (Exception e)
                {
                    failedToCache = true;
                    // A full disk is reported as such; other write failures as a failed download.
                    if (FileHelper.IsDiskFull(e))
                    {
                        if (_insufficientDiskSpace != null) _insufficientDiskSpace();
                    }
                    else
                    {
                        if (_downloadFailed != null) _downloadFailed();
                    }
                     
                }

                IsLoading = false;

                // If there are no errors, load the file from cache. 
                if (!failedToCache)
                {
                    // Loaded means the bytes are on disk; subscribers still call LoadFromCache to
                    // build the object.
                    if (_loaded != null) _loaded();
                    yield break;
                }

            }
        }

    }
}
