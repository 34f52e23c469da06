using Alrizo.Objects;
using System;
using System.Linq;

namespace BoneHorseTest
{
    /// <summary>
    /// A label and value row, for totals or times, holding text only and never a CheckItem.
    /// </summary>
    public class CheckNameValueInfo : CheckItemInfo
    {
        #region - Private Members -

        #endregion

        #region - Private Methods -

        #endregion

        #region - Protected Members -

        #endregion

        #region - Protected Methods -

        #endregion

        #region - Public Properties -

        /// <summary>AllowSelection</summary>
        public override bool AllowSelection
        {
            get { return false; }
        }

        /// <summary>IsDateTime</summary>
        public bool IsDateTime { get; private set; }

        /// <summary>Name</summary>
        public string Name { get; private set; }

        /// <summary>Value</summary>
        public string Value { get; private set; }

        #endregion

        #region - Public Methods -

        /// <summary>Initializes a new instance of the <see cref="CheckNameValueInfo" /> class.</summary>
        public CheckNameValueInfo(string name, DateTime value, bool date, bool time)
            : this(name, value.ToString("MM/dd/yyyy hh:mm:sstt"), true)
        {
            // if we only want the date or time
            if (!date || !time)
            {
                // disable the date time
                IsDateTime = false;

                // if we want the date
                if (date)
                {
                    // use just the date
                    Value = value.ToString("MM/dd/yyyy");
                }
                else
                {
                    // otherwise, just use the time
                    Value = value.ToString("hh:mm:sstt");
                }
            }
        }

        /// <summary>Initializes a new instance of the <see cref="CheckNameValueInfo" /> class.</summary>
        public CheckNameValueInfo(string name, int value)
            : this(name, value, false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="CheckNameValueInfo" /> class.</summary>
        public CheckNameValueInfo(string name, int value, bool currency)
            : this(name, (currency) ? Converter.IntToCurrency(value) : value.ToString())
        {
        }

        /// <summary>Initializes a new instance of the <see cref="CheckNameValueInfo" /> class.</summary>
        public CheckNameValueInfo(string name, string value)
            : this(name, value, false)
        {
        }

        /// <summary>Protect non additional constructors from being exposed to the external caller</summary>
        /// <param name="name">Name</param>
        /// <param name="value">Value</param>
        /// <param name="isDateTime">IsDateTime</param>
        protected CheckNameValueInfo(string name, string value, bool isDateTime)
            : base(null)
        {
            // store stuff
            IsDateTime = isDateTime;
            // Value is stored as given; an int value was already turned into currency or plain
            // digits by the calling constructor.
            Name = name;
            Value = value;
        }

        /// <summary>Prints the CheckItem information for the ListBox display</summary>
        public override string ToString()
        {
            if (IsDateTime)
            {
                // Date-time rows give the value 21 columns and the name 13, so a full stamp such
                // as 01/02/2020 03:04:05PM fits; other rows use 15 and 19. Both add up to 35 with
                // the space between.
                return String.Format("{0,-13} {1,21}", Name, Value);
            }
            else
            {
                return String.Format("{0,-15} {1,19}", Name, Value);
            }
        }
        #endregion
    }
}
