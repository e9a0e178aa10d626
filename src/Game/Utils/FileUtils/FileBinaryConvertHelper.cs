/*
 * Reads a whole file into a byte array, and writes a byte array out as a file, replacing any
 * existing file at the target path.
 */
using System;
using System.IO;

namespace Game.Utils.FileUtils
{
    /// <summary>
    /// 文件 字节互相转换
    /// </summary>
    public class FileBinaryConvertHelper
    {
        /// <summary>
        /// 文件 转 字节
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public static byte[] FileBytes(string Path)
        {
            // A missing file yields an empty array rather than an exception, so a caller cannot
            // tell it apart from an empty file.
            if (!File.Exists(Path))
                return new byte[0];

            FileInfo fi = new FileInfo(Path);
            byte[] buff = new byte[fi.Length];

            FileStream fs = fi.OpenRead();
            fs.Read(buff, 0, Convert.ToInt32(fs.Length));
            fs.Close();

            return buff;

        }

        
        /// <summary>
        /// 字节 转 文件
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="savepath"></param>
        public static void BytesFile(byte[] buff, string savepath)
        {
            // Deleting first lets FileMode.CreateNew succeed, because CreateNew throws when the
            // file already exists.
            if (File.Exists(savepath))
            {
                File.Delete(savepath);
            }

            FileStream fs = new FileStream(savepath, FileMode.CreateNew);


            BinaryWriter w = new BinaryWriter(fs);



            w.Write(buff, 0, buff.Length);

            fs.Close();
        }
    }
}
