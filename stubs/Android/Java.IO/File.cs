// Stand-in for Java.IO.File (as Context.FilesDir returns it): written for this app's calls; not the maker's code.
namespace Java.IO
{
    public class File
    {
        /// <summary>
        /// A null path is kept here; Java's File throws on null.
        /// </summary>
        public File(string path) { Path = path; }

        public string Path { get; }

        public string AbsolutePath => global::System.IO.Path.GetFullPath(Path);

        public override string ToString() => Path;
    }
}
