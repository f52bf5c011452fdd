/// <summary>
/// Holds a path string alongside sg_잗 copies of the whole path and of its last segment. SetFullPath
/// passes the input through 铭.빚, stores it, and fills the file-name chars starting just after the
/// last '/', ':' or '\'. HasDirectory and GetDirectory both compare the file name against the whole
/// path.
/// </summary>
internal class FilePath
{
	private string fullPath;

	private sg_잗 fullPathChars;

	private sg_잗 fileName;

	internal FilePath()
	{
		fullPath = "";
		fileName = sg_잗.dzn;
		fullPathChars = sg_잗.dzn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetFileName()
	{
		return fileName.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_잗 GetFileNameChars()
	{
		return fileName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetFullPath()
	{
		return fullPath;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFullPath(string A_0)
	{
		A_0 = 铭.빚(A_0);
		fullPath = A_0;
		fullPathChars.빥(A_0);
		int num = GetFileNameStart();
		fileName.비(ref fullPathChars, num, fullPath.Length - num);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_잗 GetFullPathChars()
	{
		return fullPathChars;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasDirectory()
	{
		return fullPathChars.뻿() != fileName.뻿();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetDirectory()
	{
		int num = fullPath.Length - fileName.뻿();
		if (num <= 0)
		{
			return "";
		}
		return fullPath.Substring(0, num);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetFileNameStart()
	{
		// Scans from the end. For "C:\docs\a.xlsx" it returns 8, so SetFullPath takes 6 chars from
		// index 8. With no separator it returns 0 and the whole path becomes the file name.
		for (int num = fullPath.Length; num > 0; num--)
		{
			switch (fullPath[num - 1])
			{
			case '/':
			case ':':
			case '\\':
				return num;
			}
		}
		return 0;
	}
}
