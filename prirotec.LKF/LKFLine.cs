/*
 * LKFLine holds one pipe-separated record and edits it without changing the original text. The raw
 * string is split into _elements lazily on the first read, and writes go to a sorted replacement
 * map that overrides those elements. GetLine merges the elements, optional positional replacements
 * and the map into a new joined string, and it can fold that result back in as the new element
 * state. GetKeyParts serves a cached prefix of the merged fields, and every indexed write clears
 * that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace prirotec.LKF
{
    public class LKFLine
    {
        public string Satzart { get { return this[0]; } }

        string _line;
        string[] _elements;


        /// <summary>
        /// Holds pending edits keyed by field index. Null means the line is unmodified, which is
        /// what Modified reports.
        /// </summary>
        SortedDictionary<int, string> _replace;

        /// <summary>
        /// Highest index ever set. The rebuilt line is extended so that it holds this index.
        /// </summary>
        int _maxIndex;

        string[] _keyParts;
        /// <summary>
        /// The length that the cached _keyParts was built for; asking for a different length
        /// rebuilds it.
        /// </summary>
        int _lastKeyPartLength;

        /// <summary>
        /// Cached per length until the next edit.
        /// </summary>
        public string[] GetKeyParts( int keyPartLength)
        {
            if (keyPartLength == _lastKeyPartLength && _keyParts != null)
                return _keyParts;

            _lastKeyPartLength = keyPartLength;

            _keyParts = new string[keyPartLength];

            if (_elements == null)
            {
                _elements = _line.Split('|');
            }

            if (_replace == null)
            {
                // Without edits, a line with fewer fields than requested leaves every slot null
                // rather than copying part of it. For example, 3 fields and a length of 5 give
                // five nulls.
                if (_elements != null && _elements.Length >= keyPartLength)
                {
                    Array.Copy(_elements, _keyParts, keyPartLength);
                }
            }
            else
            {

                for (int i = 0; i < keyPartLength; i++)
                {
                    string rv;
                    // An edit wins over the original field, and indices past the end become null.
                    if (_replace.TryGetValue(i, out rv))
                    {
                        _keyParts[i] = rv;
                    }
                    else if (_elements != null && _elements.Length > i)
                    {
                        _keyParts[i] = _elements[i];
                    }
                    else
                        _keyParts[i] = null;
                }
            }
            return _keyParts;
        }

        internal LKFLine(string line)
        {
            _line = line;
        }


        Aufenthalt _aufenthalt;

        internal LKFLine(string satzart_or_line, Aufenthalt aufenthalt)
        {
            _aufenthalt = aufenthalt;
            _line = satzart_or_line;
        }


        /// <summary>
        /// A read returns the edit if one exists, otherwise the split field. An index below 0 or
        /// past the end yields an empty string, not an exception.
        /// </summary>
        public string this[int index]
        {
            get
            {
                string rv;
                if (_replace != null)
                {
                    if (_replace.TryGetValue(index, out rv))
                        return rv;
                }

                if (_elements == null)
                {
                    _elements = _line.Split('|');
                }

                if (_elements.Length <= index || index < 0)
                    return string.Empty;
                else
                    return _elements[index];
            }

            internal set
            {
                if (_replace == null)
                    _replace = new SortedDictionary<int, string>();

                _replace[index] = value;
                // Invalidates the GetKeyParts cache. For a line owned by an Aufenthalt it also
                // clears Synchronized, which Leistung checks before it reads any native MEL data.
                _keyParts = null;

                if (index > _maxIndex)
                    _maxIndex = index;

                if (_aufenthalt != null)
                    _aufenthalt.Synchronized = false;
            }
        }

        /// <summary>
        /// Fields that are empty, missing or not valid integers, such as 12x, all read as 0.
        /// </summary>
        public int GetInt(int index)
        {
            var s = this[index];

            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    return Convert.ToInt32(s);
                }
                catch
                {
                    return(0);
                }
            }
            else
                return 0;
        }

        public string OriginalLine
        {
            get { return _line; }
        }

        internal bool Modified
        {
            get { return _replace != null; }
        }

        internal Aufenthalt Aufenthalt
        {
            get
            {
                return _aufenthalt;
            }
        }

        public string Line
        {
            get
            {
                return GetLine(null, false);
            }
        }

        internal string[] Elements
        {
            get
            {
                return _elements;
            }
        }

        /// <summary>
        /// Counts only split elements, so it reads 0 until some read has split the line. Edits
        /// placed beyond the original length are not counted.
        /// </summary>
        public int ElementCount
        {
            get
            {
                if (_elements == null)
                    return 0;
                return _elements.Length;
            }
        }

        /// <summary>
        /// The replacements fill the leading slots, field 0 is taken from the split line, the
        /// remaining original fields follow, and the edits overlay the result. Slots that are never
        /// filled stay null and join as empty text.
        /// </summary>
        internal string GetLine(string[] replacements, bool apply)
        {
            if (_elements == null)
            {
                _elements = _line.Split('|');
            }

            int replacementCount = (replacements == null ? 0 : replacements.Length);

            int cnt = replacementCount;

            if (_elements.Length > cnt)
                cnt = _elements.Length;

            // Room for an edit at index _maxIndex. For example, 5 elements with _maxIndex 7 gives
            // an 8-slot array.
            if (cnt < _maxIndex + 1)
                cnt = _maxIndex + 1;

            string[] newLine = new string[cnt];

            if (replacements != null)
                replacements.CopyTo(newLine, 0);

            // This overwrites any replacements[0], so index 0 comes from the split line unless
            // _replace holds an edit for it.
            newLine[0] = _elements[0];

            for (int i = replacementCount; i < _elements.Length; i++)
                newLine[i] = _elements[i];

            if (_replace != null)
            {
                foreach (var kv in _replace)
                {
                    newLine[kv.Key] = kv.Value;
                }
            }

            // Applying makes the merged array the new base and drops the edit map, so Modified
            // becomes false; _maxIndex keeps its value.
            if (apply)
            {
                _elements = newLine;
                _replace = null;
            }

            return string.Join("|", newLine);
        }
    }
}
