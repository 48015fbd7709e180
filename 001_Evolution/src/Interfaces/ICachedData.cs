/*
 * Contract for a downloadable file kept in a local cache, exposing its location, load progress and
 * readiness, plus events for load, low disk space and download failure.
 */
using System;
using System.Collections;
using Evolution.Common;

namespace Evolution.Interfaces
{
	public interface ICachedData
	{
		FileType Type { get; }
		string Filename { get; }
		string Path { get; }
		string FullPath { get; }
		float Progress { get; }

		event Action Loaded;
		event Action InsufficentDiskSpace;
		event Action DownloadFailed;

		bool IsReady { get; }
		bool IsLoading { get; }

		object LoadFromCache();
		IEnumerator DownloadAndCache(string url);
	}
}
