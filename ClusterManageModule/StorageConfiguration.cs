/*
 * Holds three lists of drive letters (all, personal and shared) and converts each to and from
 * comma-joined text. Every constructor gives each list a new List of its own, copying from a given
 * source or starting empty on null. So the lists are never null after construction and never
 * shared with the caller's lists. The properties, however, hand out the stored lists themselves,
 * so callers can change them in place. The join writes a trailing comma, and the split drops
 * anything that is not a two-character drive letter.
 */
using System;
using System.Collections.Generic;

namespace ClusterManageModule
{
    public class StorageConfiguration
    {
        #region Instance Member Variables
        private List<string> _allDrives;
        private List<string> _personalDrives;
        private List<string> _sharedDrives;
        #endregion

        #region Static Member Variables
        /// <summary>
        /// The same separator is used for joining and splitting, which keeps a combined string
        /// convertible back into the list.
        /// </summary>
        private static char Connector = ',';
        #endregion

        #region Public Instance Properties & Property-like Methods & Indexers

        public List<string> AllDrives
        {
            get { return _allDrives; }
        }

        public List<string> PersonalDrives
        {
            get { return _personalDrives; }
        }

        public List<string> SharedDrives
        {
            get { return _sharedDrives; }
        }
        #endregion

        #region Constructors & Finalizer

        public StorageConfiguration()
        {
            _allDrives = new List<string>();
            _personalDrives = new List<string>();
            _sharedDrives = new List<string>();
        }

        /// <summary>
        /// A null source, or a null list inside it, yields empty lists rather than null.
        /// </summary>
        public StorageConfiguration(StorageConfiguration Configuration)
        {
			if (Configuration != null)
			{
				if (Configuration._allDrives != null)
				{
					_allDrives = new List<string>(Configuration._allDrives);
				}
				else
				{
					_allDrives = new List<string>();
				}
				if (Configuration._personalDrives != null)
				{
					_personalDrives = new List<string>(Configuration._personalDrives);
				}
				else
				{
					_personalDrives = new List<string>();
				}
				if (Configuration._sharedDrives != null)
				{
					_sharedDrives = new List<string>(Configuration._sharedDrives);
				}
				else
				{
					_sharedDrives = new List<string>();
				}
			}
			else
			{
				_allDrives = new List<string>();
				_personalDrives = new List<string>();
				_sharedDrives = new List<string>();
			}
        }

        public StorageConfiguration(List<string> AllDrives, List<string> PersonalDrives, List<string> SharedDrives)
        {
            if (AllDrives != null)
            {
                _allDrives = new List<string>(AllDrives);
            }
            else
            {
                _allDrives = new List<string>();
            }
            if (PersonalDrives != null)
            {
                _personalDrives = new List<string>(PersonalDrives);
            }
            else
            {
                _personalDrives = new List<string>();
            }
            if (SharedDrives != null)
            {
                _sharedDrives = new List<string>(SharedDrives);
            }
            else
            {
                _sharedDrives = new List<string>();
            }
        }
        #endregion

        #region Public Instance Methods

        public string GetAllDrivesCombinedString()
        {
            return GetCombinedString(_allDrives);
        }

        public string GetPersonalDrivesCombinedString()
        {
            return GetCombinedString(_personalDrives);
        }

        public string GetSharedDrivesCombinedString()
        {
            return GetCombinedString(_sharedDrives);
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// For ["C:", "D:"] the result is "C:,D:," with a trailing comma. A null or empty list
        /// gives "".
        /// </summary>
        private static string GetCombinedString(List<string> drives)
        {
            string combinedString = "";

            try
            {
                if (drives != null)
                {
                    foreach (string drive in drives)
                    {
                        combinedString = combinedString + drive + Connector;
                    }
                }
            }
            catch (Exception ex)
            {}

            return combinedString;
        }

        /// <summary>
        /// For "c:,D:,," the split gives "c:", "D:", "" and "". Only "C:" and "D:" are kept,
        /// upper-cased, so the trailing piece from GetCombinedString is dropped. Duplicates are
        /// kept, so "C:,c:" yields two "C:". A null argument throws in Split, which is caught, and
        /// an empty list is returned.
        /// </summary>
        public static List<string> ConvertStringToDrives(string CombinedString)
        {
            List<string> convertedList = new List<string>();

            try
            {
                string[] drives = CombinedString.Split(Connector);
                foreach (string drive in drives)
                {
                    if (IsDrive(drive))
                    {
                        convertedList.Add(drive.ToUpper());
                    }
                }
            }
            catch (Exception ex)
            {}

            return convertedList;
        }

        /// <summary>
        /// True only for a letter followed by a colon, in either case. "e:" passes, while "E:\"
        /// (three characters) and "1:" fail.
        /// </summary>
        private static bool IsDrive(string Drive)
        {
            bool isDrive = false;
            string upperCaseDrive;

            try
            {
                if (Drive != null)
                {
                    upperCaseDrive = Drive.ToUpper();
                    if (upperCaseDrive.Length == 2 && upperCaseDrive[0] >= 'A' && upperCaseDrive[0] <= 'Z' && upperCaseDrive[1] == ':')
                    {
                        isDrive = true;
                    }
                }
            }
            catch (Exception ex)
            {}

            return isDrive;
        }
        #endregion
    }
}
