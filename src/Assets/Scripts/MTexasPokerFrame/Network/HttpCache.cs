/*
 * Process-wide cache of downloaded bytes keyed by URL. A memory dictionary sits in front of files
 * under persistentDataPath/httpcache, each named by the MD5 of its URL. GetData checks memory
 * first, then the file, copying a file hit into memory; SetData writes to both. If the folder
 * cannot be created, cacheDir stays null and the cache works in memory only. Every memory and file
 * access is serialized by locking memoryCache, and nothing in the class removes entries.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace MTexasPokerFrame{
	/**
	 * cache of downloaded data: kept in memory and under Application.persistentDataPath
	 ***/
	public class HttpCache
	{
		/// <summary>
		/// The field is volatile so the double-checked locking in GetInstance never sees a partly
		/// built instance.
		/// </summary>
		private static volatile HttpCache instance;
		private static object syncRoot = new object();
		
		private Dictionary<string, byte[]> memoryCache = new Dictionary<string, byte[]>();
		private string cacheDir;
		
		private HttpCache ()
		{
			try{
				cacheDir = Path.Combine(Application.persistentDataPath, "httpcache");
				Directory.CreateDirectory(cacheDir);
			}catch(Exception e){
				Debug.LogWarning("HttpCache: no cache folder " + e.Message);
				cacheDir = null;
			}
		}
		
		public static HttpCache GetInstance(){
			if(instance == null){
				lock(syncRoot){
					if(instance == null){
						instance = new HttpCache();
					}
				}
			}
			return instance;
		}
		
		private string getFilePath(string url){
			if(cacheDir == null){
				return null;
			}
			// The name is always 32 hex characters, so any URL yields a valid file name. Two URLs
			// with the same MD5 would share one file.
			return Path.Combine(cacheDir, Utils.GetMD5_32(url, Encoding.UTF8));
		}
		
		// get the cached data of the url, null when not cached
		public byte[] GetData(string url){
			if(string.IsNullOrEmpty(url)){
				return null;
			}
			lock(memoryCache){
				byte[] data;
				// The returned array is the instance stored in the dictionary, so a caller that
				// changes it changes the cached data.
				if(memoryCache.TryGetValue(url, out data)){
					return data;
				}
				string path = getFilePath(url);
				// A read failure is logged and treated like a miss, so GetData returns null.
				if(path != null && File.Exists(path)){
					try{
						data = File.ReadAllBytes(path);
						memoryCache[url] = data;
						return data;
					}catch(Exception e){
						Debug.LogWarning("HttpCache: read " + url + " " + e.Message);
					}
				}
			}
			return null;
		}
		
		// keep the downloaded data of the url
		public void SetData(string url, byte[] data){
			if(string.IsNullOrEmpty(url) || data == null){
				return;
			}
			lock(memoryCache){
				// Memory is updated before the file write, so a failed write still leaves the data
				// cached in memory. A second SetData for the same URL overwrites both copies.
				memoryCache[url] = data;
				string path = getFilePath(url);
				if(path != null){
					try{
						File.WriteAllBytes(path, data);
					}catch(Exception e){
						Debug.LogWarning("HttpCache: write " + url + " " + e.Message);
					}
				}
			}
		}
	}
}
