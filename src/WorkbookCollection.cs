using System;
using System.IO;
using System.Collections;
using SpreadsheetGear;

// IWorkbooks is an interface that gets returned to the user.  For our purposes (not theirs..), the internal
// implementation will be a WorkbookSet.  Just let Workbooks implement the requested interface but maintain
// a reference to our internal implementation currently WorkbookSet.
internal class WorkbookCollection : IWorkbooks, IEnumerable
{
	private 꼖 workbookSet;

	#region Private/Internal Methods/Properties
	internal 꼖 WorkbookSet
	{
		get { return workbookSet; }
	}
	#endregion

	#region Internal Constructor
	internal WorkbookCollection(꼖 workbookSetIn)
	{
		workbookSet = workbookSetIn;
	}

	#endregion

	#region Public/Internal (IWorkbooks) Properties

	// IWorkbooks overrides.
	IWorkbook IWorkbooks.this[int index]
	{
		get 
		{
			VerifyAccess();

			// An out-of-range index returns null instead of throwing.
			return (index >= 0 && index < WorkbookSet.GetWorksheetCount()) ? WorkbookSet.GetWorkbook(index) : null;		
		}
	}
	
	IWorkbook IWorkbooks.this[string name]
	{
		get
		{
			VerifyAccess();

			return WorkbookSet.FindWorkbook(name);
		}
	}

	IWorkbookSet IWorkbooks.WorkbookSet
	{
		get { return workbookSet; }
	}

	int IWorkbooks.Count
	{
		get
		{
			VerifyAccess();

			return WorkbookSet.GetWorksheetCount();
		}
	}

	#endregion

	#region Private/Internal (IWorkbooks) Methods
	
	/// <summary>
	/// Returns the first free name of the form "Book" plus a number, trying "Book1", "Book2" and so
	/// on. For example, with "Book1" and "Book3" open it returns "Book2".
	/// </summary>
	internal string GetUniqueName()
	{
		string name;

		for (int id = 1; ; id++) 
		{
			WorkbookSet.addressBuffer.SetText("Book");
			WorkbookSet.addressBuffer.AppendInteger( id );
			name = WorkbookSet.addressBuffer.ToString();

			if (WorkbookSet.FindWorkbook(name) == null) break;
		}
	
		return name;
	}
	
	internal Workbook CreateInternal()
	{
		// The name is chosen before AddWorkbook, so it stays unique only if nothing else is added
		// in between.
		Workbook result = new Workbook(WorkbookSet, GetUniqueName(), false);
		
		WorkbookSet.AddWorkbook(result);
		
		result.CompleteOpen();
		
		return result;
	}

	IWorkbook IWorkbooks.Add()
	{
		VerifyAccess();
		
		return CreateInternal();
	}

	internal bool ContainsInternal(Workbook wb)
	{
		// Membership means belonging to the same set, not identity in a list. Null, or a workbook
		// after Detach, yields false.
		return wb != null && WorkbookSet != null && wb.WorkbookSet == WorkbookSet;
	}

	bool IWorkbooks.Contains(IWorkbook wb) 
	{
		VerifyAccess();
		
		return ContainsInternal(wb as Workbook);
	}

	// IEnumerable overrides.
	IEnumerator IEnumerable.GetEnumerator()
	{
		VerifyAccess();

		// Takes a snapshot, so closing workbooks while enumerating does not disturb the
		// enumeration.
		Workbook[] wbs = new Workbook[WorkbookSet.GetWorksheetCount()];
		
		for (int i = 0; i < wbs.Length; i++) 
		{
			wbs[i] = WorkbookSet.GetWorkbook(i);
		}
		
		return wbs.GetEnumerator();
	}

	internal void CloseAll()
	{
		// Every handler call must pass before anything closes; one cancel stops the whole
		// operation with no workbook closed.
		WorkbookCloseHandler closeHandler = WorkbookSet.GetCloseHandler();

		if (closeHandler != null) 
		{
			bool cancel = false;
			
			for (int i = 0; i < WorkbookSet.GetWorksheetCount(); i++) 
			{
				closeHandler.BeforeClose(WorkbookSet.GetWorkbook(i), ref cancel);
				
				if (cancel) return;
			}
		}

		// Turn the SaveLinkValues property off on all workbooks in our set to avoid a prompt.  It can result
		// in a prompt if two workbooks were open and linked and one was closed...
		for (int i = 0; i < WorkbookSet.GetWorksheetCount(); i++) 
		{
			WorkbookSet.GetWorkbook(i).SaveLinkValues = false;
		}

		// Closes from the end so each Close shifts no remaining index; the loop stops only once
		// the set is empty.
		while (WorkbookSet.GetWorksheetCount() > 0) 
		{
			WorkbookSet.GetWorkbook( WorkbookSet.GetWorksheetCount() - 1 ).Close();
		}
	}

	void IWorkbooks.Close()
	{
		VerifyAccess();
		
		CloseAll();
	}

	internal Workbook OpenWorkbookInternal( string name, string password )
	{
		try
		{
			// The password key is parked on the set only for this open and always cleared in
			// finally, even when the open throws, so it never leaks into a later open.
			workbookSet.nameCache = PasswordKey.FromPassword(ref password);
			return OpenWorkbookInternal( name );
		}
		finally
		{
			workbookSet.nameCache = null;
		}
	}

	IWorkbook IWorkbooks.Open( string name, string password )
	{
		VerifyAccess();
		
		return OpenWorkbookInternal( name, password );
	}

	internal Workbook OpenWorkbookInternal( string name )
	{
		using (Stream stream = File.OpenRead(name))
		{
			// Allow file names (including UNC paths) to take advantage of the IWorkbook.OpenFilePath
			// set on the workbook set.  For now, only handle up to 2nd character for drive letter so users can use
			// a-z.
			if (name.Length > 2 && char.IsLower(name[0]) && name[1] == ':')
			{
				// Only a lowercase drive letter is rewritten: "c:\x.xls" becomes "C:\x.xls" (the
				// letter upper-cased in the set's culture). The file itself is already open, so this changes
				// only the name the workbook gets.
				workbookSet.addressBuffer.Append(workbookSet.GetLocale().ToUpper(name[0]));
				workbookSet.addressBuffer.Append(name.Substring(1));
				name = workbookSet.addressBuffer.ToString();
			}

			return OpenWorkbookInternal(name, true, stream);
		}
	}

	IWorkbook IWorkbooks.Open(string name) 
	{
		VerifyAccess();
		
		return OpenWorkbookInternal(name);
	}

	internal Workbook OpenWorkbookInternal(byte[] buffer)
	{
		// Memory and stream sources have no file name, so they get a fresh "BookN" name and no
		// wait screen.
		return OpenWorkbookInternal( GetUniqueName(), false, new MemoryStream(buffer) );
	}

	IWorkbook IWorkbooks.OpenFromMemory(byte[] buffer)
	{
		VerifyAccess();
		
		return OpenWorkbookInternal(buffer);
	}

	internal Workbook OpenWorkbookInternal(byte[] buffer, string password)
	{
		try
		{
			workbookSet.nameCache = PasswordKey.FromPassword(ref password);
			return OpenWorkbookInternal(buffer);
		}
		finally
		{
			workbookSet.nameCache = null;
		}
	}

	IWorkbook IWorkbooks.OpenFromMemory(byte[] buffer, string password)
	{
		VerifyAccess();
		
		return OpenWorkbookInternal(buffer, password);
	}

	internal Workbook OpenWorkbookInternal(Stream stream)
	{
		return OpenWorkbookInternal( GetUniqueName(), false, stream );
	}

	IWorkbook IWorkbooks.OpenFromStream(Stream stream)
	{
		VerifyAccess();
		
		return OpenWorkbookInternal(stream);
	}

	internal Workbook OpenWorkbookInternal(Stream stream, string password)
	{
		try
		{
			workbookSet.nameCache = PasswordKey.FromPassword(ref password);
			return OpenWorkbookInternal(stream);
		}
		finally
		{
			workbookSet.nameCache = null;
		}
	}

	IWorkbook IWorkbooks.OpenFromStream(Stream stream, string password)
	{
		VerifyAccess();
		
		return OpenWorkbookInternal(stream, password);
	}

	#endregion

	#region Private/Internal Methods
	internal void VerifyAccess()
	{
		WorkbookSet.VerifyLock();
	}

	/// <summary>
	/// After this, members that use WorkbookSet will fail.
	/// </summary>
	internal void Detach()
	{
		workbookSet = null;
	}
	#endregion

	#region Internal Open Methods
	/// <summary>
	/// Detects the format from the first 8 bytes and rewinds after the probe, so every loader gets
	/// the stream from offset 0. Non-seekable input is wrapped first because both seeks need it.
	/// The set counts as busy while it runs; every path, including throws, ends that.
	/// </summary>
	internal Workbook OpenWorkbookInternal(string name, bool displayWaitScreen, Stream stream)
	{
		WorkbookSet.IncrementBusy();
		
		try
		{
			if (!stream.CanSeek)
			{
				stream = MakeSeekable(stream);
			}
			
			// Seek back to the beginning for the checks below.
			stream.Seek(0, SeekOrigin.Begin);
			
			// Read the first 8 bytes so we can check for valid stream formats.
			var start = new byte[8];
			stream.ReadAtLeast(start, 8, false);
			
			// Seek back to the beginning now.
			stream.Seek(0, SeekOrigin.Begin);
			
			// Check to see if it's an Excel stream...
			if (CompoundFile.HasSignature(start))
			{
				// Open up the Excel store.  At this point, we have valid data that represents one or more workbooks
				// so we can create the store object for the purposes of opening the workbook.
				CompoundFile store = CompoundFile.Open(stream);
				try
				{
					CompoundFileStream workbookEntry = store.OpenStream("Workbook", 0);

					if (workbookEntry != null)
					{
						var wb = new Workbook(WorkbookSet, name, displayWaitScreen, store, workbookEntry);
						
						WorkbookSet.AddWorkbook(wb);
						
						wb.CompleteOpen();

						return wb;
					}
					
					workbookEntry = store.OpenStream("EncryptionInfo", 0);

					if (workbookEntry != null)
					{
						//
						// Special handling for workbooks encrypted in the Enhanced Encryption format
						//
						try
						{		
							var decryptedPackage =
									OpenXmlPackage.CreateFrom(
										store, workbookEntry, WorkbookSet);

							Workbook wb = OpenWorkbook(decryptedPackage, name, displayWaitScreen);

							if (wb != null)
							{
								// The password key cached on the set is handed to the workbook
								// here, before the finally below clears the key provider cached on
								// the set.
								wb.SetEncryptionPassword(WorkbookSet.nameCache);

								KeyDataProvider cachedKeyDataProvider = WorkbookSet.formulaCache;

								if (cachedKeyDataProvider != null)
								{
									cachedKeyDataProvider.Reset();
									wb.SetKeyDataProvider(cachedKeyDataProvider);
								}

								wb.isEncrypted = true;

								return wb;
							}	
						}
						finally
						{
							// Cleared whether or not decryption succeeded, so a key provider from
							// one encrypted open is never reused by the next.
							WorkbookSet.formulaCache = null;
						}
					}

					// A store with a "Book" entry but no "Workbook" entry gets a specific message;
					// any other store falls through to the generic unsupported-format error.
					if (store.OpenStream("Book", 0) != null)
					{
						throw new InvalidOperationException("Unable to open Excel 95 workbooks.\r\n\r\nOpen the workbook in Excel and save as an Excel 97 or later workbook.");
					}

					CompoundFile.ThrowUnsupportedFormat();
				}
				finally
				{
					// The store is closed on every path, including after a successful return, so
					// the workbook must not need the store once CompleteOpen returns.
					store.Release();
				}
			}
			else if (OpenXmlPackage.IsZip(start))
			{
				// Open up the package and see if there is a workbook in it.  If there is, we open that
				// up, otherwise the file type is unknown...
				Workbook wb = OpenWorkbook(OpenXmlPackage.CreateFrom(stream, WorkbookSet), name, displayWaitScreen);

				if (wb != null) 
				{
					return wb;
				}
			}
			else
			{
				// Otherwise, try loading the stream as a text file.
				Workbook wbss = Workbook.CsvLoader.Load(WorkbookSet, name, displayWaitScreen, stream);

				if (wbss != null)
				{
					WorkbookSet.AddWorkbook(wbss);

					wbss.CompleteOpen();

					return wbss;
				}
			}
			
			// If still nothing, we have an unknown file type.
			ThrowUnrecognizedFileSignatureException();
		}
		finally
		{
			WorkbookSet.DecrementBusy();
		}
		// Reached only if nothing above returned; the throw before the finally means this line
		// never actually returns.
		return null;
	}

	private static void ThrowUnrecognizedFileSignatureException()
	{
		throw new IOException("Unrecognized file type.");
	}

	private Workbook OpenWorkbook(OpenXmlPackage spreadsheetStream, string name, bool displayWaitScreen)
	{
		// A null package returns null, and the caller then reports an unrecognized file type.
		if (spreadsheetStream != null) 
		{
			using (spreadsheetStream)
			{
				Workbook wb = spreadsheetStream.ReadWorkbook(WorkbookSet, name, displayWaitScreen);
				WorkbookSet.AddWorkbook(wb);
				wb.CompleteOpen();
				return wb;
			}
		}

		return null;
	}
	#endregion
	
	#region Private Methods
	private static Stream MakeSeekable(Stream stream)
	{
		return SeekableStream.FromStream(stream);
	}
	#endregion
}
