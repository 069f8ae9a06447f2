/*
 * Simulates the splash screen in the editor. SetupSplash reads the "splash" section of the config
 * JSON, resolves each image to a readable local file (downloading URL sources into the temp
 * cache), and records it with its display time in milliseconds. psdkStartedEvent later runs a
 * coroutine that shows each recorded image full screen on an overlay canvas, notifies the editor
 * app-lifecycle manager, and destroys the canvas. SetupSplash must run first, or nothing is shown
 * and the done notice is sent at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Plugins.PSDK
{
    public class UnityEditorPsdkSplash : IPsdkService, IPsdkSplash
    {
        private IPsdkServiceManager _psdkServiceManager;
        /// <summary>
        /// Keys are resolved file paths and values are display times in milliseconds; a path can
        /// appear only once.
        /// </summary>
        private Dictionary<string, long> _splashes = new Dictionary<string, long>();

        public UnityEditorPsdkSplash(IPsdkServiceManager sm)
        {
            _psdkServiceManager = sm;
        }

        public bool SetupSplash()
        {
            var configJson = _psdkServiceManager.ConfigJson;


            if (configJson == null)
            {
                return false;
            }

            var jsonObject = Json.Deserialize(configJson) as Dictionary<string, System.Object>;

            if (jsonObject == null)
            {
                return false;
            }

            // A config with no "splash" section counts as success with no images.
            if (!jsonObject.ContainsKey("splash"))
            {
                return true;
            }

            Dictionary<string, System.Object> splashMap = jsonObject["splash"] as Dictionary<string, System.Object>;
            if (splashMap == null)
            {
                return false;
            }

            if (!splashMap.ContainsKey("images"))
            {
                return false;
            }

            List<System.Object> splashImages = splashMap["images"] as List<System.Object>;
            if (splashImages == null)
            {
                return false;
            }
            foreach (System.Object imageObj in splashImages)
            {
                Dictionary<string, System.Object> imageMap = imageObj as Dictionary<string, System.Object>;

                if (imageMap == null)
                {
                    // Entries that are not JSON objects are skipped rather than failing the whole
                    // setup.
                    continue;
                }
				
				System.Object value = null;

				string imagePath = null;
				// The default is reset for each entry; a JSON "mintime" of 2500 yields 2500 ms,
				// while a non-integer text such as "2.5" makes Convert.ToInt64 throw.
				long mintime = 1000;
                if (imageMap.TryGetValue("mintime", out value))
                {
                    mintime = Convert.ToInt64(value.ToString());
                }
				
                if (imageMap.TryGetValue("imagepath", out value))
                {
                    imagePath = value.ToString();
                    // The AddSplashImage result is ignored, so a missing or duplicate image does
                    // not change the true returned below.
                    AddSplashImage(imagePath, mintime);
                }
            }

            return true;
        }

	    public Boolean AddSplashImage( string imagePath, long minMillisecondsTime )
	    {
	        // For "splash/a.png", the source defaults to the streaming-assets copy and the target
	        // is the same relative path under the temp cache.
	        var imageFile = Path.Combine(Application.streamingAssetsPath , imagePath);
	        var tempFile = Path.Combine(Application.temporaryCachePath, imagePath);
	        var path = Path.GetDirectoryName(tempFile);

	        Debug.Log("Local directory " + path);
	        
			try
			{
				// An existing path given directly is used in place, with no copy.
				if (File.Exists(imagePath))
				{
					tempFile = imagePath;
				}

				// URL-like paths are fetched as given instead of from streaming assets.
				if (imagePath.Contains( "jar:file" ) || imagePath.Contains( "://" ) )
				{
					imageFile = imagePath;
				}
				
				if( !Directory.Exists(path) )
					Directory.CreateDirectory(path);
			}
			catch (Exception e)
			{
				Debug.LogException(e);

			}

	        // A file already present at the target, for example one cached earlier, skips the copy
	        // entirely.
	        if (!File.Exists(tempFile))
	        {
	            try
	            {
					if (imageFile.Contains( "jar:file" ) || imageFile.Contains( "://" ) )
					{
						int secondsTillTimeout = 7;
						DateTime timer = DateTime.Now;

						var www = new  WWW( imageFile ); 
						Debug.Log("trying to read file: " + imageFile);
						// Spins without yielding until the download ends; TimeSpan.Seconds greater
						// than 7 means about eight whole seconds elapse before it gives up.
						while( !  www.isDone ) 
						{
							if( (DateTime.Now - timer).Seconds > secondsTillTimeout )
							{
								Debug.LogWarning("Timout reading splash image file " + imageFile );
								return false;
							}
						}

						if (!string.IsNullOrEmpty(www.error))
						{
							Debug.Log(this.GetType().Name + "::readingFileIntoString Error reading " + imageFile + ":" + www.error );
							return false;
						}
						
						Debug.Log(this.GetType().Name + ":: writing splash file: " + tempFile );
						// The downloaded bytes become the local file the coroutine later reads.
						File.WriteAllBytes(tempFile, www.bytes);
						
						if( File.Exists( tempFile ) )
						{
							Debug.Log(this.GetType().Name + ":: file created: " + tempFile );
						}
					}
					else
					{

						if (File.Exists(imageFile))
						{
							// Plain local sources are read in place from streaming assets when
							// they exist.
							tempFile = imageFile;
						}

						if( !File.Exists(tempFile))
						{
							
							Debug.LogWarning(this.GetType().Name + ":: file not found:" + tempFile);
							return false;
						}
					}
	            }
	            catch (Exception e)
	            {
	                Debug.LogException(e);
	                return false;
	            }
	        }

	        // A duplicate is rejected with false, so the first entry's display time wins.
	        if (_splashes.ContainsKey(tempFile))
	        {
	            Debug.LogWarning("splash already exist " + tempFile);
	            return false;
	        }

	        _splashes.Add(tempFile, minMillisecondsTime);
	        return true;
	    }

	    public IPsdkSplash GetImplementation()
        {
            return this;
        }

        public void psdkStartedEvent()
        {
            // The coroutine runs on the PsdkEventSystem singleton, because this class is not a
            // MonoBehaviour.
            PsdkSingleton<PsdkEventSystem>.Instance.StartCoroutine(showingSplashImagesCoro());
        }

        private IEnumerator showingSplashImagesCoro()
        {

            GameObject go = null;
            GameObject rawImageGO = null;
            RawImage rawImageScript = null;

            Debug.Log("showingSplashImagesCoro");

			float screenWidth = Camera.main.pixelRect.width * 2;
			// A 1024x768 camera gives 2048 by max(1536, about 297) = 1536.
			float screenHeight = Math.Max( Camera.main.pixelRect.height  * 2 , screenWidth/6.9f);

            foreach (var splash in _splashes)
            {
                // The canvas is found or built only on the first image and then reused for the
                // rest.
                if (null == go)
                {
                    go = GameObject.Find("splashes");
                    if (null == go)
                    {
                        go = new GameObject("splashes");
                        var canvas = go.AddComponent<Canvas>();
                        // The overlay mode draws the canvas above all scene cameras.
                        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                        var cs = go.AddComponent<CanvasScaler>();
                        cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
						cs.referenceResolution = Vector2.one;

                        rawImageGO = new GameObject("splashImage");
                        rawImageGO.transform.parent = go.transform;

                        rawImageScript = rawImageGO.AddComponent<RawImage>();
                        RectTransform rectTrandform = rawImageGO.GetComponent<RectTransform>();
                        // Anchors from 0 to 1 with zero offsets stretch the image across the whole
                        // canvas.
                        rectTrandform.anchorMax = Vector2.one;
                        rectTrandform.anchorMin = Vector2.zero;
                        rectTrandform.position = Vector2.zero;
                        rectTrandform.offsetMax = Vector2.zero;
                        rectTrandform.offsetMin = Vector2.zero;
                    }
                    else
                    {
                        // An existing "splashes" object is expected to already contain a RawImage
                        // child.
                        rawImageScript = go.GetComponentInChildren<RawImage>();
                    }
                }

                Debug.Log("Showing splash " + splash.Key + " for " + splash.Value/1000f + " seconds");

				
				Texture2D t2d = new Texture2D( Convert.ToInt32(screenWidth), Convert.ToInt32(screenHeight));
				// LoadImage resizes the texture to the image's own dimensions, so the computed
				// size is only a starting allocation.
				t2d.LoadImage(File.ReadAllBytes(splash.Key));
                rawImageScript.texture = t2d;
                
                 // WaitForSeconds uses scaled time; 1000 ms shows the image for one second.
                 yield return new WaitForSeconds(splash.Value/1000f);
            }

            // This is reached even with no images, so the done notice is never skipped.
            sendSplashIsDoneMessage();

            UnityEngine.Object.Destroy(go);
        }

        private void sendSplashIsDoneMessage()
        {
            var appLifeMgr = _psdkServiceManager.GetAppLifecycleManager();

            // The notice is sent only when the lifecycle implementation is the editor one;
            // otherwise nothing happens.
            var appLifeEditImpl = appLifeMgr.GetImplementation() as UnityEditorPsdkAppLifeCycleManager;
            if (appLifeEditImpl != null)
            {
                appLifeEditImpl.SplashIsDone();
            }
        }
    }
}
