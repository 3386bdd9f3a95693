using System;
using System.IO;
using System.Xml.Serialization;

namespace Microsoft.MSRA.MS2.LLK.Data
{
	/// <summary>
	/// 관리 PicPackage.
	/// </summary>
	public class PicPackageManager
	{
		/// <summary>
		/// 모든 PicPackage의 이름.
		/// </summary>
		/// <returns>PicPackage의 이름 리스트</returns>
		public static string[] GetAllPackageName()
		{
			string[] dirs;

			try
			{
				//获取指定路径下面的所有资料夹 
				dirs = Directory.GetDirectories(PackageSetting.PackagePath);

			}
			catch (Exception)
			{
				// A missing or unreadable package root returns null, not an empty list.
				return null;
			}
			//这一步加工是为了只显示资料夹名
			for (int i = 0; i < dirs.Length; i++)
			{
				// Keeps only the folder name by cutting the path after the last directory separator.
				dirs[i] = dirs[i].Substring(dirs[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
			}

			//返回符合条件的结果
			return dirs;
		}

		/// <summary>
		/// PicPackage의 경로 획득.
		/// </summary>
		/// <param name="packageName">PicPackage 이름.</param>
		/// <returns>PicPackage의 경로.</returns>
		public static string GetPackagePath(string packageName)
		{
			if (PackageSetting.PackagePath == null || packageName == null)
			{
				return null;
			}
			return Path.Combine(PackageSetting.PackagePath, packageName);  
		}

		/// <summary>
		/// PicPackage를 뺀 경로 획득.
		/// </summary>
		/// <param name="packageName">PicPackage 이름.</param>
		/// <returns>PicPackage 파일 경로.</returns>
		public static string GetPackageDataFile(string packageName)
		{
			if (packageName == null)
			{
				return null;
			}
			if (PackageSetting.PackagePath == null || PackageSetting.PackageDataFile == null)
			{
				// A missing path or data file name is treated as a configuration error, unlike a
				// null package name, which just returns null.
				throw new PackageSettingErrorException();
			}

			string packagePath = Path.Combine(PackageSetting.PackagePath, packageName);
			if (!Directory.Exists(packagePath))
			{
				// The package folder must already exist, so saving into an unknown package throws
				// here instead of returning false.
				throw new PackageNotFoundException();
			}


			return Path.Combine(packagePath, PackageSetting.PackageDataFile);
		}


		/// <summary>
		/// 새로운 PicPackage 만들기.
		/// </summary>
		/// <param name="packageName">PicPackage 이름.</param>
		public static bool CreateEmptyPackage(string packageName)
		{
			if (PackageSetting.PackagePath == null || packageName == null)
			{
				return false;
			}

			string packagePath = Path.Combine(PackageSetting.PackagePath, packageName);

			// An existing folder counts as failure, so an existing package is never overwritten.
			if (Directory.Exists(packagePath))
			{
				return false;
			}

			try
			{
				Directory.CreateDirectory(packagePath);
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// PicPackage 삭제.
		/// </summary>
		/// <param name="packageName">PicPackage 이름.</param>
		public static bool RemovePackage(string packageName)
		{
			try
			{
				// Deletes recursively, taking every picture in the package with it.
				Directory.Delete(Path.Combine(PackageSetting.PackagePath, packageName), true);
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 파일에서 PicPackage를 읽어들임.
		/// </summary>
		/// <param name="packageName">PicPackage 이름.</param>
		/// <returns>PicPackage 파일.</returns>
		public static PicPackage LoadPackage(string packageName)
		{
			string dataFile = GetPackageDataFile(packageName);
			if (dataFile == null)
			{
				return null;
			}

			PicPackage package = new PicPackage();

			// A package folder with no data file gives an empty package, not an error.
			if (File.Exists(dataFile))
			{
				FileStream fs = null;
				try
				{
					fs = new FileStream(dataFile, FileMode.Open, FileAccess.Read);
					XmlSerializer serializer =
						new XmlSerializer(package.GetType());
					package = (PicPackage)serializer.Deserialize(fs);
				}
				catch (System.Exception)
				{
					throw new PackageLoadErrorException();
				}
				finally
				{
					if (fs != null)
					{
						fs.Close();
					}
				}
			}

			return package;
		}

		/// <summary>
		/// 파일을 PicPackage로 저장.
		/// </summary>
		/// <param name="picPackage">Pic Package.</param>
		/// <param name="packageName">PicPackage 이름.</param>
		/// <returns></returns>
		public static bool SavePackage(PicPackage picPackage, string packageName)
		{
			if (picPackage == null || packageName == null)
			{
				return false;
			}

			// This can throw when the folder is missing or the settings are unset; only errors
			// raised while writing are turned into false.
			string dataFile = GetPackageDataFile(packageName);

			if (dataFile == null)
			{
				return false;
			}


			StreamWriter sw = null;
			try
			{
				sw = new StreamWriter(dataFile);

				XmlSerializer serializer = new XmlSerializer(picPackage.GetType());

				serializer.Serialize(sw, picPackage);
			}
			catch (System.Exception)
			{
				return false;
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}

			return true;
		}
	}
}
