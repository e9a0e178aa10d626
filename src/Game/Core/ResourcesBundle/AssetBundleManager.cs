/*
 * Sets up two bundle folder paths, one under streamingAssetsPath and one under persistentDataPath,
 * and creates the persistent folder when it is absent. Both properties stay null until Init has
 * run.
 */
using Game.Core.ResourcesBundle;
using LogFramework;
using System.IO;
using UnityEngine;


namespace Game.Core.ResourcesBundle
{
    public class AssetBundleManager : Singleton<AssetBundleManager>, IManager
    {
        public string AssetbundleRawFolder => _assetbundleRawFolder;

        public string AssetbundleDeviceFolder => _assetbundleDeviceFolder;

        private string _assetbundleRawFolder;

        private string _assetbundleDeviceFolder;

        public void Init()
        {
            _assetbundleRawFolder = Application.streamingAssetsPath + "/Res";
            _assetbundleDeviceFolder = Application.persistentDataPath + "/Res";
            CheckAssetbundleFolderExist();
        }

        private void CheckAssetbundleFolderExist()
        {
            // The existence check stops the creation log from repeating; CreateDirectory would
            // also succeed on a folder that already exists.
            if (Directory.Exists(AssetbundleDeviceFolder)) return;
            Directory.CreateDirectory(AssetbundleDeviceFolder);
            LogController.Log(this, "[AssetBundleManager] 创建文件夹：" + AssetbundleDeviceFolder);
        }
    }
}
