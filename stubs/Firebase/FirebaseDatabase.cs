// Stand-in for the Firebase Realtime Database (Firebase.Database): the cloud save kept as files in a
// folder on this machine that the host names, one JSON file per reference path.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static FirebaseDatabase instance;

        /// <summary>Where the data is kept (the host names it).</summary>
        public static string Folder = Path.Combine(Path.GetTempPath(), "cloud-save");

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FirebaseDatabase();
                }
                return instance;
            }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(""); }
        }
    }

    public class DatabaseReference
    {
        readonly string path;

        internal DatabaseReference(string path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            string child = pathString.Trim('/');
            return new DatabaseReference(path.Length == 0 ? child : path + "/" + child);
        }

        /// <summary>"users/abc" is kept in Folder/users/abc.json.</summary>
        string FilePath
        {
            // Each path is a separate file, so reading a parent omits the values set on its
            // children, and a child misses what its parent holds; in the real database both read
            // from one tree.
            get { return Path.Combine(FirebaseDatabase.Folder, path.Replace('/', Path.DirectorySeparatorChar) + ".json"); }
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, jsonValue);
                // The task is already complete here; the real write completes once the server
                // answers.
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                string json = File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
                return Task.FromResult(new DataSnapshot(json));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }
    }

    public class DataSnapshot
    {
        readonly string json;

        internal DataSnapshot(string json)
        {
            this.json = json;
        }

        public bool Exists
        {
            get { return json != null; }
        }

        public string GetRawJsonValue()
        {
            return json;
        }
    }
}
