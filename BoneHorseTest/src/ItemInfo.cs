using Alrizo.Objects;
using System.IO;

namespace BoneHorseTest
{
    /// <summary>
    /// A sample item loaded from a JSON file and named by the file name, shown as a list entry.
    /// </summary>
    public class ItemInfo
    {
        #region - Private Members -

        #endregion

        #region - Private Methods -

        /// <summary>Parses a sample check file into an actual Check object</summary>
        /// <param name="file">File name &amp; path</param>
        private void ParseFile(string file)
        {
            // declare our new item object
            CheckAddItem item = null;

            // read the file into memory
            item = JsonObject.FromJson<CheckAddItem>(File.ReadAllText(file));

            // if deserialization was successful
            if (item != null)
            {
                // store the item
                Item = item;

                // get just the filename without the extension and set it as the name
                Name = Path.GetFileNameWithoutExtension(file);
            }
        }

        #endregion

        #region - Protected Members -

        #endregion

        #region - Protected Methods -

        #endregion

        #region - Public Properties -

        /// <summary>Name</summary>
        public string Name { get; private set; }

        /// <summary>Item</summary>
        public CheckAddItem Item { get; private set; }

        /// <summary>IsPopulated</summary>
        public bool IsPopulated
        {
            get { return Item != null; }
        }
        #endregion

        #region - Public Methods -

        /// <summary>Initializes a new instance of the <see cref="ItemInfo" /> class.</summary>
        /// <param name="file">File</param>
        public ItemInfo(string file)
        {
            // load the file
            ParseFile(file);
        }

        /// <summary>Initializes a new instance of the <see cref="ItemInfo" /> class.</summary>
        /// <param name="name">Name</param>
        /// <param name="item">Item</param>
        public ItemInfo(string name, CheckAddItem item)
        {
            // store stuff
            Name = name;
            Item = item;
        }

        /// <summary>
        /// The list shows the file name without extension, or the name passed in.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
        
    }
}
