/*
 * Persists a single consumer tag string in a file named at construction, reading it as UTF-8 text.
 * The constructor and Read both go through ReadValue, which clears the tag and error state before
 * loading, so the properties reflect only the most recent read. Failures never throw out of the
 * class: reading records them in ErrorMessage and HasError, while Write reports them through its
 * out parameter and return value without touching that state.
 */
using System;
using System.IO;
using System.Text;

namespace Alrizo.Plugin
{
    public class ConsumerInfo
    {
        public string ConsumerTag
        {
            get;
            set;
        }

        public string File
        {
            get;
            private set;
        }

        public string ErrorMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// True only when the last read succeeded and left a non-empty tag; a tag set directly
        /// through ConsumerTag still counts as absent while HasError is true.
        /// </summary>
        public bool HasConsumerTag
        {
            get
            {
                var ok = false;

                if (HasError == false && string.IsNullOrEmpty(ConsumerTag) == false)
                {
                    ok = true;
                }

                return ok;
            }
        }

        public bool HasError
        {
            get;
            private set;
        }

        /// <summary>
        /// The getter turns a null tag into an empty string, and the setter stores an empty string
        /// for null input, so Write never encodes null.
        /// </summary>
        protected string Value
        {
            get
            {
                return string.Format("{0}", ConsumerTag);
            }
            set
            {
                ConsumerTag = "";
                if (string.IsNullOrEmpty(value) == false)
                {
                    ConsumerTag = value;
                }
            }
        }

        public ConsumerInfo(string file)
        {
            ErrorMessage = "";
            File = file;
            HasError = false;

            // Reads the file immediately, so a missing or empty file leaves HasError set right
            // after construction.
            ReadValue();
        }

        public bool Read(out string errorMessage)
        {
            ReadValue();
            errorMessage = ErrorMessage;
            return HasError == false;
        }

        public bool Write(out string errorMessage)
        {
            var ok = true;
            FileStream stream = null;
            errorMessage = "";

            try
            {
                // FileMode.Create truncates an existing file; if the tag is empty nothing is
                // written, and the next Read then reports the file as empty.
                stream = System.IO.File.Open(File, FileMode.Create, FileAccess.Write);
                AddText(stream, Value);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ok = false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }

            return ok;
        }

        private void AddText(FileStream stream, string value)
        {
            UTF8Encoding encoding = null;
            byte[] bytes = null;

            if (stream != null)
            {
                encoding = new UTF8Encoding(true);
                if (encoding != null)
                {
                    bytes = encoding.GetBytes(value);
                    if (bytes != null
                    && bytes.Length > 0)
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }

        private void ReadValue()
        {
            byte[] bytes = null;
            UTF8Encoding encoding = null;
            StringBuilder text = null;
            FileStream stream = null;

            ErrorMessage = "";
            HasError = false;
            // Reset before any I/O so a failed read cannot leave the previous tag in place.
            Value = "";

            try
            {
                FileInfo fileInfo = new FileInfo(File);
                if (fileInfo.Exists)
                {
                    encoding = new UTF8Encoding(true);
                    text = new StringBuilder();

                    stream = new FileStream(File, FileMode.Open, FileAccess.Read);
                    if (stream != null)
                    {
                        if (stream.Length > 0)
                        {
                            // The buffer is sized to the whole file, so one read normally fills it
                            // and the loop's next read returns zero and ends it.
                            bytes = new byte[stream.Length];
                            while (stream.Read(bytes, 0, bytes.Length) > 0)
                            {
                                text.Append(encoding.GetString(bytes));
                            }

                            Value = text.ToString();
                        }
                        else
                        {
                            // A zero-length file is treated as an error, not as an empty tag.
                            ErrorMessage = "File " + File + " is empty";
                            HasError = true;
                        }
                    }
                    else
                    {
                        ErrorMessage = "Unable to open file " + File;
                        HasError = true;
                    }
                }
                else
                {
                    ErrorMessage = "File " + File + " does not exist";
                    HasError = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from opening or reading, such as access being denied, are captured
                // here instead of reaching the caller.
                ErrorMessage = ex.Message;
                HasError = true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
        }
    }
}
