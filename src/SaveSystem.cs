using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Keeps one object per key in a file under Application.persistentDataPath (keys look like
    /// "/player.dat"). Reading back does not call constructors, so types without a parameterless
    /// one load too.
    /// </summary>
    public static class SaveSystem
    {
        static string PathOf(string key) => Application.persistentDataPath + key;

        public static void Save<T>(T data, string key)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (var stream = File.Create(PathOf(key)))
                new DataContractSerializer(typeof(T)).WriteObject(stream, data);
        }

        public static T Load<T>(string key)
        {
            using (var stream = File.OpenRead(PathOf(key)))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
        }

        public static bool SaveExists(string key) => File.Exists(PathOf(key));

        public static void DeleteFile(string key)
        {
            if (SaveExists(key)) File.Delete(PathOf(key));
        }
    }
}
