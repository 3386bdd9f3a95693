using System;
using System.IO;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    /// <summary>
    /// The game's view of the picture packages: lists them, loads one and hands out its entities
    /// with full image paths.
    /// </summary>
    public class DataFacade
    {
        private PicPackage m_package = new PicPackage();
        private string m_packagePath;

        /// <summary>
        /// The package folder names, sorted so a package ID means the same package on every call;
        /// null when the package folder cannot be read.
        /// </summary>
        public string[] GetAllPackageName()
        {
            string[] names = PicPackageManager.GetAllPackageName();
            if (names != null)
            {
                Array.Sort(names, StringComparer.OrdinalIgnoreCase);
            }
            return names;
        }

        /// <summary>
        /// Loads the package whose index in GetAllPackageName() is packageID; an ID out of range
        /// loads the default package. PicPackageManager's exceptions pass through.
        /// </summary>
        public void LoadPackage(int packageID)
        {
            string[] names = GetAllPackageName();
            string name = names != null && packageID >= 0 && packageID < names.Length
                ? names[packageID] : PackageSetting.DefaultPackageName;
            m_package = PicPackageManager.LoadPackage(name);
            m_packagePath = PicPackageManager.GetPackagePath(name);
        }

        /// <summary>
        /// The number of entities in the loaded package.
        /// </summary>
        public int Count
        {
            get { return m_package.Count; }
        }

        /// <summary>
        /// A copy of entity i whose IconPath and PicturePath are full paths in the package folder.
        /// </summary>
        public PicEntity GetEntity(int i)
        {
            PicEntity entity = new PicEntity(m_package.PicEntities[i]);
            entity.IconPath = GetFullPath(entity.IconPath);
            entity.PicturePath = GetFullPath(entity.PicturePath);
            return entity;
        }

        /// <summary>
        /// The properties of entity imageID as text, one "Name: Value" line each.
        /// </summary>
        public string GetDescription(int imageID)
        {
            return string.Join("\n", m_package.PicEntities[imageID].Properties.ConvertAll(
                p => p.Name + ": " + p.Value));
        }

        private string GetFullPath(string relativePath)
        {
            return Path.GetFullPath(Path.Combine(m_packagePath, relativePath));
        }
    }
}
