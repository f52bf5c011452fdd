using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal class AssemblyInfo<T> where T : class
{
  internal static readonly Assembly HostAssembly;
  internal static readonly AssemblyName HostName;
  internal static readonly Version Version;
  internal static readonly string Title;
  internal static readonly string Product;

  private AssemblyInfo()
  {
  }

  static AssemblyInfo()
  {
    HostAssembly = typeof(T).Assembly;
    HostName = new AssemblyName(HostAssembly.FullName);
    Version = HostName.Version;
    try
    {
      Title = GetAttribute<AssemblyTitleAttribute>(HostAssembly).Title;
    }
    catch (Exception)
    {
      Title = "AssemblyTitle???";
    }
    try
    {
      Product = GetAttribute<AssemblyProductAttribute>(HostAssembly).Product;
    }
    catch (Exception)
    {
      Product = "AssemblyProduct???";
    }
  }

  internal static TAttribute GetAttribute<TAttribute>(Assembly assembly) where TAttribute : Attribute
  {
    IEnumerator<TAttribute> enumerator = assembly.GetCustomAttributes<TAttribute>().GetEnumerator();
    DebugCheck.Assert(enumerator.MoveNext());
    return enumerator.Current;
  }

  internal static T CreateInstance(string assemblyName, string typeName, AssemblySource source, out Exception exception)
  {
    T instance = default(T);
    exception = null;
    try
    {
      Assembly assembly = null;
      switch (source)
      {
        case AssemblySource.Host:
          instance = HostAssembly.CreateInstance(typeName) as T;
          if (instance == null)
            assembly = LoadFromDirectory(HostAssembly.Location, assemblyName, out exception, false);
          break;
        case AssemblySource.ByName:
          assembly = Assembly.Load(assemblyName + HostAssembly.FullName.Substring(HostAssembly.FullName.IndexOf(",")));
          break;
        case AssemblySource.BaseDirectory:
          string directory = AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory;
          if (!directory.EndsWith("\\"))
            directory += "\\";
          assembly = LoadFromDirectory(directory, assemblyName, out exception, false);
          break;
      }
      if (assembly != null)
      {
        assembly = CheckIdentity(assembly);
        if (assembly != null)
          instance = assembly.CreateInstance(typeName) as T;
      }
    }
    catch (Exception e)
    {
      exception = e;
    }
    return instance;
  }

  internal static Assembly LoadFromDirectory(string path, string assemblyName, out Exception exception, bool checkIdentity = true)
  {
    exception = null;
    Assembly assembly = null;
    try
    {
      assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(path), assemblyName + ".dll"));
      if (checkIdentity)
        assembly = CheckIdentity(assembly);
    }
    catch (Exception e)
    {
      exception = e;
      assembly = null;
    }
    return assembly;
  }

  private static Assembly CheckIdentity(Assembly assembly)
  {
    AssemblyName name = new AssemblyName(assembly.FullName);
    bool matches = true;
    if (HostName.Version != name.Version)
    {
      matches = false;
    }
    else
    {
      byte[] hostToken = HostName.GetPublicKeyToken();
      byte[] token = name.GetPublicKeyToken();
      if (hostToken == null || token == null || hostToken.Length != token.Length)
      {
        matches = false;
      }
      else
      {
        for (int i = 0; i < hostToken.Length; ++i)
        {
          if (hostToken[i] != token[i])
            matches = false;
        }
      }
    }
    if (!matches)
      assembly = null;
    return assembly;
  }
}

/// <summary>
/// Where AssemblyInfo.CreateInstance looks for the assembly: the host assembly, an assembly of the
/// given name beside the host's identity, or the application's base directory.
/// </summary>
internal enum AssemblySource
{
  Host,
  ByName,
  BaseDirectory
}

internal static class DebugCheck
{
  /// <summary>
  /// The argument is always evaluated (callers rely on its side effects); the check itself runs in
  /// debug builds only.
  /// </summary>
  internal static void Assert(bool condition)
  {
    System.Diagnostics.Debug.Assert(condition);
  }
}
