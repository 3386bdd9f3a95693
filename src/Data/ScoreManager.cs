using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Configuration;
using System.Xml.Serialization;
using System.IO;
namespace Microsoft.MSRA.MS2.LLK.Data
{
 
    // Store the score
    public struct ScoreInfo
    {
        public string UserName;
        public int Score;
        public DateTime TimeStamp;
        /// <summary>
        /// TimeStamp is the local time when the entry is made, not when it is saved.
        /// </summary>
        public ScoreInfo(string userName, int score)
        {
            UserName = userName;
            Score = score;
            TimeStamp = System.DateTime.Now;
        }
    }
    /// <summary>
    /// Orders entries highest score first. Equal scores compare as 0, so a binary search can land
    /// anywhere in a run of ties.
    /// </summary>
    public class IScoreComparer : IComparer<ScoreInfo>
    {
        public int Compare(ScoreInfo x, ScoreInfo y)
        {
            if (x.Score > y.Score)
                return -1;
            else if (x.Score == y.Score)
                return 0;
            else
                return 1;
        }
    }


    /// <summary>
    /// Keeps a top-N table in an XML file. N is the ScoreItemNumber setting, and the file comes
    /// from the setting chosen by Init.
    /// </summary>
    public class ScoreManager
    {
        //special values.
        public const int SUBMIT_ERROR = -1;
        public const int RANK_TOOLOW = -2;
        private static string m_scoreFile = ConfigurationManager.AppSettings["LeisureScoreFile"];
        /// <summary>
        /// A missing setting converts to 0, which CheckSetting rejects. A value outside the Int16
        /// range throws when the class is first used.
        /// </summary>
        private static int m_scoreItemNumber = Convert.ToInt16(ConfigurationManager.AppSettings["ScoreItemNumber"]);
        private static IScoreComparer m_scoreComparer = new IScoreComparer();
        private static string m_keyStr = "YOUR_VALIDATION_KEY";
        /// <summary>
        /// Both settings are required: a non-empty file name and a positive item count.
        /// </summary>
        private static bool CheckSetting()
        {
            if (String.IsNullOrEmpty(m_scoreFile))
            {
                return false;
            }
            if (m_scoreItemNumber <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A missing file gives an empty list; a file that can't be read gives null.
        /// </summary>
        private static List<ScoreInfo> Deserialize()
        {
            List<ScoreInfo> list = new List<ScoreInfo>();
            if (File.Exists(m_scoreFile))
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(m_scoreFile, FileMode.Open, FileAccess.Read);
                    XmlSerializer xmlS = new XmlSerializer(list.GetType());
                    list = (List<ScoreInfo>)xmlS.Deserialize(fs);
                }
                catch (System.Exception)
                {
                    list = null;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }//end if
                }//end finnaly
            }//end if
            return list;
        }
        /// <summary>
        /// serialize the score list to the score file, return false if it fails
        /// </summary>
        /// <param name="listScoreInfo"></param>
        private static bool Serialize(List<ScoreInfo> listScoreInfo)
        {
            bool result = true;
            StreamWriter fw = null;
            try
            {
                // StreamWriter replaces the whole file, so the list passed in must be the complete
                // table.
                fw = new StreamWriter(m_scoreFile);
                XmlSerializer xmlS = new XmlSerializer(listScoreInfo.GetType());
                xmlS.Serialize(fw, listScoreInfo);
            }
            catch (System.Exception)
            {
                result = false;
            }
            finally
            {
                if (fw != null)
                {
                    fw.Close();
                }//end if
            }//end finally;
            return result;
        }//end function

        private static byte[] GenerateValidateInfo(string msg)
        {
            HashAlgorithm hash = new SHA1Managed();
            string msgTemp = msg + m_keyStr;
            byte[] msgByte = new byte[msgTemp.Length];
            for (int i = 0; i < msgTemp.Length; i++)
            {
                msgByte[i] = Convert.ToByte(msgTemp[i]);
            }
            byte[] hashTemp = hash.ComputeHash(msgByte);
            return hashTemp;
        }

        //Interface.
        public static void Init(int mode)
        {
            if (mode == 0)
            {
                m_scoreFile = ConfigurationManager.AppSettings["LeisureScoreFile"];
            }
            else
            {
                m_scoreFile = ConfigurationManager.AppSettings["MissionScoreFile"];
            }//end if else.
        }//end funciton.
        /// <summary>
        /// Returns {local rank, second value}. The rank is 1-based on success, RANK_TOOLOW when the
        /// score falls outside the top N, and SUBMIT_ERROR when the settings are invalid, the stored
        /// table can't be read (it is then left as it is) or saving fails. The second value stays 0
        /// unless the settings are invalid.
        /// </summary>
        public static int[] SubmitScore(int score)
        {
            int rank = 0;
            int rankServer = 0;
            if (!CheckSetting())
            {
                rank = SUBMIT_ERROR;
                rankServer = SUBMIT_ERROR;

            }
            else
            {
                List<ScoreInfo> list = Deserialize();
                if (list == null)
                    return new int[2] { SUBMIT_ERROR, rankServer };
                string userName = Environment.UserDomainName + "\\" + Environment.UserName;
                ScoreInfo infoTemp = new ScoreInfo(userName, score);
                // BinarySearch needs the list sorted by the same comparer it is given.
                list.Sort(m_scoreComparer);
                int index;
                if (list.Count == 0)
                    index = 0;
                else
                   index = list.BinarySearch(infoTemp, m_scoreComparer);
                // A negative result is the complement of the insertion point, so -3 becomes 2. On
                // a tie the found index is kept, and the new entry goes before that equal score.
                if (index < 0)
                {
                    index = (-1) * index - 1;
                }//end if
                // Deal with the score
                if (index >= m_scoreItemNumber)
                {
                    rank = RANK_TOOLOW;
                }
                else
                {
                    list.Insert(index, infoTemp);
                    // This trims back to N after inserting. With N = 10 and 11 entries, one entry
                    // is removed from index 10.
                    if (list.Count > m_scoreItemNumber)
                    {
                        list.RemoveRange(m_scoreItemNumber, list.Count - m_scoreItemNumber);
                    }//end if
                    if (!Serialize(list))
                    {
                        rank = SUBMIT_ERROR;
                    }
                    else
                    {
                        rank = index + 1;
                    }//end if
                }//end if.
            }//end if
            return new int[2]{rank,rankServer};
        }//end function.

        /// <summary>
        /// Returns up to N entries, best first. It returns null when the settings are invalid or no
        /// scores are stored.
        /// </summary>
        public static ScoreInfo[] GetLocalTop()
        {
            if (!CheckSetting())
            {
                return null;
            }
            List<ScoreInfo> list = Deserialize();
            if (list == null || list.Count == 0)
                return null;
            list.Sort(m_scoreComparer);
            return list.GetRange(0, Math.Min(m_scoreItemNumber, list.Count)).ToArray();
        }
    }//end class
}
