/*
 * Pairs a regular expression that matches file names with the Type of object those files hold; the
 * parameterless constructor leaves both null until they are assigned.
 */
using System;
using System.Text.RegularExpressions;

namespace MetadataGenerator
{
    public class FileType
    {
        #region Properties

        public Regex NamePattern { get; set; }

        public Type ObjType { get; set; }

        #endregion

        #region cTor

        public FileType()
        {
        }

        /// <summary>
        /// Custom constructor.
        /// </summary>
        public FileType(Regex namePattern, Type objType)
        {
            NamePattern = namePattern;
            ObjType = objType;
        }

        #endregion
    }
}
