// Stand-in for the Firebase Realtime Database (Firebase.Database): the tree is kept in the JSON
// file named by FIREBASE_DATABASE (default: a file in the system temp folder, created from the
// shipped seed). Each read and write opens the file under an exclusive lock, so two game
// processes writing at the same moment keep both writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

        internal static T Locked<T>(Func<JsonObject, T> work)
        {
            string path = Environment.GetEnvironmentVariable("FIREBASE_DATABASE") ?? Path.Combine(Path.GetTempPath(), "teenpatti-database.json");
            while (true)
            {
                try
                {
                    using FileStream file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    if (file.Length == 0) typeof(FirebaseDatabase).Assembly.GetManifestResourceStream("seed.json").CopyTo(file);
                    file.Position = 0;
                    JsonObject root = JsonNode.Parse(file).AsObject();
                    T result = work(root);
                    file.SetLength(0);
                    using (StreamWriter writer = new StreamWriter(file)) writer.Write(root.ToJsonString());
                    return result;
                }
                catch (IOException)
                {
                    Thread.Sleep(10);
                }
            }
        }
    }

    public class DatabaseReference
    {
        readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(path.Concat(pathString.Split('/')).ToArray());
        }

        public Task SetValueAsync(object value)
        {
            // The write is done before this returns, on the calling thread; the SDK's tasks
            // complete later.
            return Task.FromResult(FirebaseDatabase.Locked(root =>
            {
                JsonObject node = root;
                foreach (string key in path.Take(path.Length - 1))
                {
                    if (!(node[key] is JsonObject child)) node[key] = child = new JsonObject();
                    node = child;
                }
                // Every value is saved as its ToString text, so numbers and dictionaries come back
                // as strings. The SDK stores numbers as numbers and a dictionary as child nodes.
                node[path[path.Length - 1]] = JsonValue.Create(value?.ToString());
                return true;
            }));
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(FirebaseDatabase.Locked(root =>
            {
                JsonNode node = root;
                foreach (string key in path) node = node?[key];
                return new DataSnapshot(ToValue(node));
            }));
        }

        static object ToValue(JsonNode node)
        {
            if (node is JsonObject table) return table.ToDictionary(pair => pair.Key, pair => ToValue(pair.Value));
            return node?.ToString();
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
