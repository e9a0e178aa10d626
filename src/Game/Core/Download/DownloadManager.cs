/*
 * Fetches images over HTTP into sprites and sends HTTP GET and POST requests through coroutines
 * started on this singleton component. The DownloadImage overloads first show a default head
 * sprite loaded in Awake, then use the shared url-to-sprite cache or, on a miss, a DownloadSprite
 * coroutine that caches the new sprite and falls back to the default on an error or an 8x8
 * texture. Results reach callers through an Action<Sprite> or by setting an Image, after which
 * SetImageEnable makes a fully transparent image visible. The go argument is only ever
 * null-checked. The request methods pass the response text to a callback.
 */
using Game.Core.Resource;
using LogFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Core.Download
{
    public class DownloadManager : MonoSingleton<DownloadManager>
    {
        /// <summary>
        /// Keyed by the exact URL string, so one image reached through two different URL spellings
        /// is downloaded and stored twice; nothing in this class removes entries, so every cached
        /// sprite lives as long as this component.
        /// </summary>
        private Dictionary<string, Sprite> cachedSprites;

        private Sprite defaultHeadSprite;
        private GameObject panel;

        private void Awake()
        {
            base.Awake();
            cachedSprites = new Dictionary<string, Sprite>();

            // defaultHeadSprite stays null until this callback runs, so any image or callback
            // given the default before then receives a null sprite.
            Singleton<ResourcesManager>.Instance.LoadAsset("Sprites/Default/HeadImage", delegate (Sprite sprite)
            {
                defaultHeadSprite = sprite;
            }, false, true);
        }

        /// <summary>
        /// On a cache hit or a successful download the callback runs twice: first at once with the
        /// default sprite, then with the real one, so the caller must accept the first value being
        /// replaced. With go null only the first call happens on a hit, and a download error calls
        /// back only when go is non-null, though an 8x8 result still calls back.
        /// </summary>
        public void DownloadImage(string url, GameObject go, Action<Sprite> callback)
        {
            // 显示默认头像
            if (callback != null)
            {
                callback(defaultHeadSprite);
            }

            // A null URL skips the cache lookup and the download, and keeps the default.
            if (url != null && cachedSprites.ContainsKey(url))
            {
                if (go != null && callback != null)
                {
                    callback(cachedSprites[url]);
                }
            }
            else if (url != null)
            {
                // Two calls for the same uncached URL made before either download finishes start
                // two downloads; the cache keeps the sprite added first.
                StartCoroutine(DownloadSprite(url, go, callback));
            }
        }

        /// <summary>
        /// Unlike DownloadImage, this shows no default first and never reads or fills the cache, so
        /// every call downloads again; a null URL only logs a warning, and the callback is never
        /// called.
        /// </summary>
        public void DownLoadSprite(string url, Action<Sprite> callback)
        {
            if (url == null)
            {
                Debug.LogWarning("[DownloadManager] DownLoadSprite() 无法下载图片 url == null");
                return;
            }

            StartCoroutine(DownloadSprite(url, callback));
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="url">下载url</param>
        /// <param name="go">需要是否激活</param>
        /// <param name="image">需要设置image</param>
        public void DownloadImage(string url, GameObject go, Image image)
        {
            // Setting the default first means the image shows it while the download runs and keeps
            // it if the download fails.
            if (image != null)
            {
                image.sprite = defaultHeadSprite;
            }

            if (url == null)
            {
                // A null URL becomes the empty string because Dictionary.ContainsKey throws on a
                // null key.
                url = string.Empty;
            }

            if (cachedSprites.ContainsKey(url))
            {
                // On a hit with go null the image keeps the default sprite, yet SetImageEnable
                // below still runs.
                if (go != null && image != null)
                {
                    image.sprite = cachedSprites[url];
                }
                SetImageEnable(image);
            }
            else
            {
                StartCoroutine(DownloadSprite(url, go, image));
            }
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="go">需要是否激活</param>
        /// <param name="image">需要设置image</param>
        /// <param name="_origSize">图片是否需要设置为原始大小</param>
        public void DownloadImage(string url, GameObject go, Image image, bool _origSize)
        {
            if (image != null)
            {
                image.sprite = defaultHeadSprite;
            }

            if (url == null)
            {
                url = string.Empty;
            }

            // Same flow as the three-argument overload, except that a sprite taken from the cache
            // can also resize the image.
            if (cachedSprites.ContainsKey(url))
            {
                if (go != null && image != null)
                {
                    image.sprite = cachedSprites[url];

                    // SetNativeSize resizes the image rect to the sprite's pixel size; with
                    // _origSize false the rect keeps its layout size.
                    if (_origSize)
                    {
                        image.SetNativeSize();
                    }
                }
                SetImageEnable(image);
            }
            else
            {
                StartCoroutine(DownloadSprite(url, go, image, _origSize));
            }
        }

        /// <summary>
        /// Serves the callback overload of DownloadImage; unlike the other three coroutines, the
        /// WWW constructor here is not inside a try/catch.
        /// </summary>
        private IEnumerator DownloadSprite(string url, GameObject go, Action<Sprite> callback)
        {
            WWW www = new WWW(url);

            yield return www;

            if (www.error != null)
            {
                if (go != null && callback != null)
                {
                    callback(defaultHeadSprite);
                }
            }
            else
            {
                Texture2D texture = www.texture;

                // An 8x8 texture is treated as a failed image and replaced by the default.
                if (texture.width == 8 && texture.height == 8)
                {
                    callback?.Invoke(defaultHeadSprite);
                    yield break;
                }

                // Builds a sprite covering the whole texture, pivot at its centre, at 100 pixels
                // per unit; for example, a 128x128 texture gives a sprite 1.28 units on each side.
                Sprite sprite = Sprite.Create(texture,
                    new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

                // Another download of the same URL may have added it first; Add would throw on a
                // duplicate key, so the first sprite stays cached while this one is still handed
                // to the caller.
                if (!cachedSprites.ContainsKey(url))
                {
                    cachedSprites.Add(url, sprite);
                }

                if (go != null && callback != null)
                {
                    callback(sprite);
                }
            }
        }

        /// <summary>
        /// If the WWW constructor throws, the error is logged and www stays null; yielding null
        /// then waits one frame and the coroutine does nothing more, so the image keeps the default
        /// sprite and SetImageEnable is not called.
        /// </summary>
        private IEnumerator DownloadSprite(string url, GameObject go, Image image)
        {
            WWW www = null;
            try
            {
                www = new WWW(url);
            }
            catch (Exception e)
            {
                LogController.Log(this, "[DownloadManager][DownloadSprite] ==>> 地址有误" + e);
            }

            yield return www;

            if (www != null)
            {
                if (www.error != null)
                {
                    if (go != null && image != null)
                    {
                        image.sprite = defaultHeadSprite;
                    }
                }
                else
                {
                    Texture2D texture = www.texture;

                    //头像加载异常直接用默认头像
                    if (texture.height == 8 && texture.width == 8)
                    {
                        LogController.Log(this, "[DownloadManager][DownloadSprite] ==>> 地址有误" + url);
                        if (image != null)
                        {
                            image.sprite = defaultHeadSprite;
                        }
                    }
                    else
                    {
                        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

                        if (!cachedSprites.ContainsKey(url))
                        {
                            cachedSprites.Add(url, sprite);
                        }

                        if (go != null && image != null)
                        {
                            image.sprite = sprite;
                        }
                    }


                }

                // Runs after every outcome, error and 8x8 included, so a transparent image becomes
                // visible even when it shows the default.
                SetImageEnable(image);
            }
        }

        /// <summary>
        /// Same as the three-argument coroutine plus SetNativeSize on a successful download; the
        /// default sprite set after an error or an 8x8 texture is not resized.
        /// </summary>
        private IEnumerator DownloadSprite(string url, GameObject go, Image image, bool _OrigSize)
        {
            WWW www = null;
            try
            {
                www = new WWW(url);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[DownloadManager][DownloadSprite] ==>> 地址有误" + e);
            }

            yield return www;

            if (www != null)
            {
                if (www.error != null)
                {
                    if (go != null && image != null)
                    {
                        image.sprite = defaultHeadSprite;
                    }
                }
                else
                {
                    Texture2D texture = www.texture;

                    //头像加载异常直接用默认头像
                    if (texture.height == 8 && texture.width == 8)
                    {
                        LogController.Log(this, "[DownloadManager][DownloadSprite] ==>> 地址有误" + url);
                        if (image != null)
                        {
                            image.sprite = defaultHeadSprite;
                        }
                    }
                    else
                    {
                        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

                        if (!cachedSprites.ContainsKey(url))
                        {
                            cachedSprites.Add(url, sprite);
                        }

                        if (go != null && image != null)
                        {
                            image.sprite = sprite;

                            if (_OrigSize)
                            {
                                image.SetNativeSize();
                            }
                        }
                    }
                }
                SetImageEnable(image);
            }
        }

        /// <summary>
        /// Serves DownLoadSprite: the sprite is built like the others but not cached, and with no
        /// go argument both errors and 8x8 results call back with the default.
        /// </summary>
        private IEnumerator DownloadSprite(string url, Action<Sprite> callback)
        {
            WWW www = null;
            try
            {
                www = new WWW(url);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[DownloadManager][DownloadSprite] ==>> 地址有误" + e);
            }

            yield return www;

            if (www != null)
            {
                // A failed download logs and calls back with the default, as a failed image does.
                if (www.error != null)
                {
                    Debug.LogWarning("[DownloadManager] DownloadSprite() 下载图片失败， WWW.Error:" + www.error);
                    callback?.Invoke(defaultHeadSprite);
                }
                else
                {
                    Texture2D texture = www.texture;

                    if (texture.height == 8 && texture.width == 8)
                    {
                        callback?.Invoke(defaultHeadSprite);
                        yield break;
                    }

                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

                    if (callback != null)
                    {
                        callback(sprite);
                    }
                }
            }
        }

        /// <summary>
        /// Only a fully transparent image is changed, and its whole color becomes white: (1, 0, 0,
        /// 0) turns into (1, 1, 1, 1), while (1, 0, 0, 0.5) is left as it is.
        /// </summary>
        private void SetImageEnable(Image _image)
        {
            if (_image == null)
                return;

            if (_image.color.a == 0)
                _image.color = Color.white;
        }

        /// <summary>
        /// 发送Post请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="curDic">请求参数</param>
        /// <param name="callback">callback(response)</param>
        public void HttpPost(string url, Dictionary<string, string> curDic, Action<string> callback)
        {
            // Builds a log line only, writing pairs with no separator: {a=1, b=2} is logged as
            // {"a":"1""b":"2"}. A null curDic throws in this loop before any request starts.
            StringBuilder sb = new StringBuilder();
            sb.Append("[DownloadManager] 发送Http请求 url=" + url + " ==>> {");
            foreach (var item in curDic)
            {
                sb.Append("\"" + item.Key + "\":\"" + item.Value + "\"");
            }
            sb.Append("}");
            LogController.Log(this, sb);
            StartCoroutine(PostForm(url, curDic, callback));
        }

        IEnumerator PostForm(string url, Dictionary<string, string> curDic, Action<string> callback)
        {
            yield return new WaitForEndOfFrame();

            WWWForm form = new WWWForm();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            foreach (var item in curDic)
            {
                form.AddField(item.Key, item.Value);
            }

            headers["Content-Type"] = "application/x-www-form-urlencoded";

            WWW www = new WWW(url, form.data, headers);

            yield return www;

            if (www.isDone)
            {
                string text = www.text;
                LogController.Log(this, "[DownloadManager] 收到Http回复 ==>>  " + text);

                if (callback != null)
                {
                    try
                    {
                        callback(text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("[DownloadManager] ==>>catch  " + e);
                    }
                }

                www.Dispose();
            }
        }

        /// <summary>
        /// Logs the text fields as the plain HttpPost does, then sends them together with one
        /// binary part stored under _key with the file name _filename.
        /// </summary>
        public void HttpPost(string url, Dictionary<string, string> curDic, string _key, byte[] _binary, string _filename, Action<string> callback)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[DownloadManager] 发送Http请求 url=" + url + " ==>> {");
            foreach (var item in curDic)
            {
                sb.Append("\"" + item.Key + "\":\"" + item.Value + "\"");
            }
            sb.Append("}");
            LogController.Log(this, sb);
            StartCoroutine(PostForm(url, curDic, _key, _binary, _filename, callback));
        }

        /// <summary>
        /// 发送http post请求 ==》 并上传二进制
        /// </summary>
        IEnumerator PostForm(string url, Dictionary<string, string> curDic, string _key, byte[] _binary, string _filename, Action<string> callback)
        {
            yield return new WaitForEndOfFrame();

            WWWForm form = new WWWForm();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            foreach (var item in curDic)
            {
                form.AddField(item.Key, item.Value);
            }

            //写入二进制
            form.AddBinaryData(_key, _binary, _filename, "multipart/form-data");
            headers["Content-Type"] = "application/x-www-form-urlencoded";
            // Logs the whole encoded body, binary part included, decoded as UTF-8 text.
            LogController.Log(this, "[DownLoadManager] ==>>这是binary ==>>" + url + "==>>" +Encoding.UTF8.GetString(form.data));

            // Passing the WWWForm itself makes the request use the form's own encoding and
            // headers.
            WWW www = new WWW(url, form);

            yield return www;

            if (www.isDone)
            {
                string text = www.text;
                LogController.Log(this, "[DownloadManager] 收到Http回复 <<==  " + text);

                if (callback != null)
                {
                    // Unlike the plain PostForm, an exception from this callback is not caught
                    // here, and Dispose below does not run if it throws.
                    callback(text);
                }

                www.Dispose();
            }
        }

        /// <summary>
        /// 发送二进制
        /// </summary>
        public void UploadBinaryData(string url, string fieldName, byte[] content, string filename, Action<string> callback)
        {
            StartCoroutine(UploadBinary(url, fieldName, content, filename, callback));
        }

        /// <summary>
        /// 发送二进制数据
        /// </summary>
        IEnumerator UploadBinary(string url, string fieldName, byte[] content, string filename, Action<string> callback)
        {
            // Unlike the PostForm coroutines, this builds the request at once without waiting for
            // the end of the frame, and the form holds only the binary part.
            WWWForm form = new WWWForm();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            form.AddBinaryData(fieldName, content, filename, "multipart/form-data");

            headers["Content-Type"] = "application/x-www-form-urlencoded";

            LogController.Log(this, "[DownLoadManager] UploadBinary() 开始上传二进制数据 url = " + url);

            WWW www = new WWW(url, form);

            yield return www;

            if (www.isDone)
            {
                string text = www.text;
                LogController.Log(this, "[DownloadManager] UploadBinary() 收到Http回复 " + text);

                if (callback != null)
                {
                    callback(text);
                }

                www.Dispose();
            }
        }


        public void HttpGet(string _url,Action <string> _callBack)
        {
            StartCoroutine(Getwww(_url, _callBack));
        }

        IEnumerator Getwww(string _url,Action<string>_callBack)
        {
            WWW www = new WWW(_url);
            yield return www;
            if (www.isDone)
            {
                string text = www.text;
                LogController.Log(this, "[DownloadManager] ==>> Getwww   " +text);
                if(_callBack!=null)
                {
                    _callBack(text);
                }
                www.Dispose();
            }
        }

    }
}
