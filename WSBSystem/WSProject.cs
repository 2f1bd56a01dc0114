using System.Collections.Generic;
using System.IO;
using WSBKernel;

namespace WSBSystem
{
    public class WCUserDefine
    {
        public WCFieldID FieldID;
        public string Name;
    }

    /// <summary>
    /// The project's own settings, in Project.setting in its folder.
    /// </summary>
    public class WSProjectSetting
    {
        public const string SETTING_FILE = "Project.setting";
        public const string USERDEFINE_SECTION = "UserDefine";
        public const string PROJECT_SECTION = "Project";
        private readonly WSProject m_Project;

        internal WSProjectSetting(WSProject rProject)
        {
            m_Project = rProject;
        }

        /// <summary>
        /// The user-defined fields that have a name: keys Field1 to Field5 of [UserDefine], the n-th
        /// being the n-th field ID of the USER_DEFINE category.
        /// </summary>
        public List<WCUserDefine> GetValidateUserDefine()
        {
            List<WCUserDefine> listDefine = new List<WCUserDefine>();
            for (int i = 0; i < WSCard.MAX_USERDEFINE; i++)
            {
                string strName;
                m_Project.GetSettingValue(SETTING_FILE, USERDEFINE_SECTION, "Field" + (i + 1), out strName);
                if (!string.IsNullOrEmpty(strName))
                    listDefine.Add(new WCUserDefine { FieldID = (WCFieldID)((int)WCFieldCateID.USER_DEFINE * WSField.FIELDS_PER_CATE + i), Name = strName });
            }
            return listDefine;
        }
    }

    /// <summary>
    /// A project: a folder whose INI setting files outlive the program, its categories and its
    /// card store.
    /// </summary>
    public class WSProject
    {
        private readonly WSProjectSetting m_Setting;

        public WSProject(string strFolder, int iDBID)
        {
            Folder = strFolder;
            DBID = iDBID;
            m_Setting = new WSProjectSetting(this);
            string strReadOnly;
            GetSettingValue(WSProjectSetting.SETTING_FILE, WSProjectSetting.PROJECT_SECTION, "ReadOnly", out strReadOnly);
            IsReadOnly = strReadOnly == "1";
        }

        public string Folder { get; private set; }
        public int DBID { get; private set; }
        /// <summary>
        /// Key ReadOnly in [Project] of Project.setting, 1 meaning read-only; read when the project
        /// is opened.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        public List<WSCategory> Categories { get; private set; } = new List<WSCategory>();

        public WSCategory AddCategory(string strName)
        {
            WSCategory aCategory = new WSCategory(Categories.Count + 1, strName);
            Categories.Add(aCategory);
            return aCategory;
        }

        public WSProjectSetting GetProjectSetting()
        {
            return m_Setting;
        }

        #region INI settings
        /// <summary>
        /// Reads key in [section] of the file in the project folder; "" when it is not there.
        /// </summary>
        public bool GetSettingValue(string strFile, string strSection, string strKey, out string strValue)
        {
            strValue = "";
            string strCurrent = null;
            foreach (string strLine in ReadLines(strFile))
            {
                string strTrim = strLine.Trim();
                if (strTrim.StartsWith("[") && strTrim.EndsWith("]"))
                    strCurrent = strTrim.Substring(1, strTrim.Length - 2);
                else if (strCurrent == strSection && strTrim.StartsWith(strKey + "="))
                {
                    strValue = strTrim.Substring(strKey.Length + 1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes key in [section] of the file in the project folder, adding the section or the
        /// key where they are missing.
        /// </summary>
        public bool SetSettingValue(string strFile, string strSection, string strKey, string strValue)
        {
            List<string> listLines = ReadLines(strFile);
            string strCurrent = null;
            int iSectionEnd = -1;
            for (int i = 0; i < listLines.Count; i++)
            {
                string strTrim = listLines[i].Trim();
                if (strTrim.StartsWith("[") && strTrim.EndsWith("]"))
                    strCurrent = strTrim.Substring(1, strTrim.Length - 2);
                else if (strCurrent == strSection && strTrim.StartsWith(strKey + "="))
                {
                    listLines[i] = strKey + "=" + strValue;
                    File.WriteAllLines(Path.Combine(Folder, strFile), listLines);
                    return true;
                }
                if (strCurrent == strSection)
                    iSectionEnd = i + 1;
            }

            if (iSectionEnd < 0)
            {
                listLines.Add("[" + strSection + "]");
                iSectionEnd = listLines.Count;
            }
            listLines.Insert(iSectionEnd, strKey + "=" + strValue);
            File.WriteAllLines(Path.Combine(Folder, strFile), listLines);
            return true;
        }

        private List<string> ReadLines(string strFile)
        {
            string strPath = Path.Combine(Folder, strFile);
            return File.Exists(strPath) ? new List<string>(File.ReadAllLines(strPath)) : new List<string>();
        }
        #endregion
    }
}
