/// <summary>
/// Fetches text by HTTP GET and caches the reply per URL, so repeated Lookup calls for one address
/// share a single request or stored answer. Lookup interns the URL in urls to get a key, and
/// results maps that key to a code: a response index (0 or more), -1 not yet tried, -2 in flight,
/// or -3 failed. A PendingRequest runs the fetch, and its completion calls StoreResult, which
/// writes the final code and drops the request from pendingRequests. Locks nest owner first, then
/// request, as in CompleteLocked.
/// </summary>
internal class WebServiceCache
{
	/// <summary>
	/// One fetch for one URL key. State moves from Pending to Completed once, or to Detached and
	/// back again through Resume. Waiters block on the request's monitor and are woken by PulseAll
	/// in Complete or Detach.
	/// </summary>
	internal class PendingRequest
	{
		private enum RequestState
		{
			Pending,
			Detached,
			Completed
		}

		private readonly WebServiceCache owner;

		private readonly int key;

		private int result;

		private volatile RequestState state;

		private sg_쇊 stopwatch;

		private int id;

		private static int counter;

		private volatile System.Threading.CancellationTokenSource cancellation;

		private volatile System.Net.Http.HttpRequestMessage request;

		private volatile System.Net.Http.HttpResponseMessage response;

		internal PendingRequest(WebServiceCache A_0, int A_1)
		{
			owner = A_0;
			key = A_1;
			result = -1;
			state = RequestState.Pending;
			id = System.Threading.Interlocked.Increment(ref counter);
		}

		private void CompleteLocked(string A_0)
		{
			lock (owner)
			{
				lock (this)
				{
					Complete(A_0);
				}
			}
		}

		/// <summary>
		/// Records the result only on the first call, but disposes the response, request and token
		/// source on every call. Each field is set to null before disposal, so a later call skips
		/// it. Callers must hold the owner lock, because StoreResult changes the owner's
		/// dictionaries.
		/// </summary>
		private void Complete(string A_0)
		{
			if (state != RequestState.Completed)
			{
				state = RequestState.Completed;
				result = owner.StoreResult(key, A_0);
				System.Threading.Monitor.PulseAll(this);
			}
			System.Net.Http.HttpResponseMessage httpResponseMessage = response;
			if (httpResponseMessage != null)
			{
				response = null;
				httpResponseMessage.Dispose();
			}
			System.Net.Http.HttpRequestMessage httpRequestMessage = request;
			if (httpRequestMessage != null)
			{
				request = null;
				httpRequestMessage.Dispose();
			}
			System.Threading.CancellationTokenSource cancellationTokenSource = cancellation;
			if (cancellationTokenSource != null)
			{
				cancellation = null;
				cancellationTokenSource.Dispose();
			}
		}

		/// <summary>
		/// Waits up to 3000 ms counted from Start. A later call with a null URI waits only the
		/// remainder: a call made 1200 ms after start waits at most 1800 ms. If still pending it
		/// cancels, which completes as failed; when eew.뺲() is true it detaches at once instead.
		/// Returns the stored code when completed, otherwise int.MinValue.
		/// </summary>
		internal int GetResult(System.Uri A_0)
		{
			if (A_0 != null)
			{
				Start(A_0);
				stopwatch.븹();
			}
			System.Threading.Monitor.Enter(this);
			bool flag = true;
			RequestState currentState = state;
			try
			{
				if (currentState == RequestState.Pending)
				{
					if (!owner.GetWorkbookSet().eew.뺲())
					{
						long num = stopwatch.뺽();
						int num2 = 3000 - (int)num;
						if (num2 > 0)
						{
							System.Threading.Monitor.Wait(this, num2);
							currentState = state;
						}
						if (currentState == RequestState.Pending)
						{
							// The request lock is released before the owner lock is taken, keeping
							// the owner-then-request order.
							System.Threading.Monitor.Exit(this);
							flag = false;
							WebServiceCache obj = owner;
							bool flag2 = false;
							try
							{
								System.Threading.Monitor.Enter(obj, ref flag2);
								this.Cancel();
								currentState = state;
							}
							finally
							{
								if (flag2)
								{
									System.Threading.Monitor.Exit(obj);
								}
							}
						}
					}
					else
					{
						System.Threading.Monitor.Exit(this);
						flag = false;
						WebServiceCache obj = owner;
						bool flag2 = false;
						try
						{
							System.Threading.Monitor.Enter(obj, ref flag2);
							this.Detach();
							currentState = state;
						}
						finally
						{
							if (flag2)
							{
								System.Threading.Monitor.Exit(obj);
							}
						}
					}
				}
				if (currentState == RequestState.Completed)
				{
					return result;
				}
				return int.MinValue;
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		internal void Resume()
		{
			lock (this)
			{
				if (state == RequestState.Detached)
				{
					state = RequestState.Pending;
				}
			}
		}

		internal void Cancel()
		{
			lock (this)
			{
				System.Threading.CancellationTokenSource cancellationTokenSource = cancellation;
				if (cancellationTokenSource != null)
				{
					try
					{
						cancellationTokenSource.Cancel();
					}
					catch
					{
					}
				}
				this.Complete(null);
			}
		}

		internal void Detach()
		{
			lock (this)
			{
				if (state == RequestState.Pending)
				{
					state = RequestState.Detached;
					System.Threading.Monitor.PulseAll(this);
				}
			}
		}

		/// <summary>
		/// With ExecuteSynchronously, OnResponse can run inline, even on this thread if the send
		/// has already finished. This is why Lookup releases the owner lock before calling
		/// GetResult. A synchronous throw completes the request as failed.
		/// </summary>
		internal void Start(System.Uri A_0)
		{
			try
			{
				System.Threading.CancellationTokenSource cancellationTokenSource3 = new System.Threading.CancellationTokenSource();
				cancellation = cancellationTokenSource3;
				System.Net.Http.HttpRequestMessage httpRequestMessage3 = (request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, A_0));
				owner.httpClient.SendAsync(httpRequestMessage3, System.Net.Http.HttpCompletionOption.ResponseContentRead, cancellationTokenSource3.Token).ContinueWith((System.Action<System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>>)OnResponse, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
			}
			catch
			{
				this.CompleteLocked(null);
			}
		}

		/// <summary>
		/// Keeps text only when the send ran to completion, the status is a success and the
		/// buffered content read has already finished; it never waits. Any exception or earlier
		/// completion leaves text null, which StoreResult turns into -3.
		/// </summary>
		private void OnResponse(System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> A_0)
		{
			string text = null;
			try
			{
				if (A_0.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && state != RequestState.Completed)
				{
					System.Net.Http.HttpResponseMessage result = A_0.Result;
					response = result;
					if (result.IsSuccessStatusCode && state != RequestState.Completed)
					{
						System.Threading.Tasks.Task<string> task = result.Content.ReadAsStringAsync();
						if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && state != RequestState.Completed)
						{
							text = task.Result;
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				this.CompleteLocked(text);
			}
		}
	}

	internal enum LookupResult
	{
		Found,
		Failed,
		Pending
	}

	private SharedStringTable urls;

	private SharedStringTable responses;

	private System.Collections.Generic.Dictionary<int, PendingRequest> pendingRequests;

	private System.Collections.Generic.Dictionary<int, int> results;

	private System.Net.Http.HttpClient httpClient;

	[System.Runtime.CompilerServices.SpecialName]
	internal 꼖 GetWorkbookSet()
	{
		return urls.븹();
	}

	internal WebServiceCache(꼖 A_0)
	{
		urls = new SharedStringTable(A_0);
		responses = new SharedStringTable(A_0);
		pendingRequests = new System.Collections.Generic.Dictionary<int, PendingRequest>();
		results = new System.Collections.Generic.Dictionary<int, int>();
		this.CreateHttpClient();
	}

	/// <summary>
	/// The pending requests are copied to an array first, because each Cancel ends in StoreResult,
	/// which removes entries from pendingRequests and would break a live enumerator.
	/// </summary>
	internal void CancelAll()
	{
		lock (this)
		{
			httpClient.CancelPendingRequests();
			if (pendingRequests.Count != 0)
			{
				PendingRequest[] array = new PendingRequest[pendingRequests.Count];
				pendingRequests.Values.CopyTo(array, 0);
				PendingRequest[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					array2[i].Cancel();
				}
			}
			urls.빚();
			responses.빚();
			results.Clear();
		}
	}

	internal void DetachAll()
	{
		lock (this)
		{
			System.Collections.Generic.Dictionary<int, PendingRequest>.ValueCollection.Enumerator enumerator = pendingRequests.Values.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Detach();
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
	}

	internal void ResumeAll()
	{
		lock (this)
		{
			System.Collections.Generic.Dictionary<int, PendingRequest>.ValueCollection.Enumerator enumerator = pendingRequests.Values.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Resume();
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
	}

	private static System.Uri CreateUri(霌 A_0, sg_잗 A_1)
	{
		int num = 0;
		int num2 = A_1.뻿();
		for (int i = 0; i < num2 && A_0.빻(A_1[i]); i++)
		{
			num++;
		}
		if (num != 0)
		{
			A_1.빰(0, num);
		}
		if (!A_1.븹(A_0, "HTTP://") && !A_1.븹(A_0, "HTTPS://"))
		{
			if (A_1.븹('/', 0) < 0)
			{
				return null;
			}
			A_1.븹(0, "http://");
		}
		else
		{
			for (int i = 0; A_1[i] != ':'; i++)
			{
				A_1[i] = A_0.비(A_1[i]);
			}
		}
		string text = A_1.ToString();
		if (!System.Uri.IsWellFormedUriString(text, System.UriKind.Absolute))
		{
			text = System.Uri.EscapeUriString(text);
			if (!System.Uri.IsWellFormedUriString(text, System.UriKind.Absolute))
			{
				return null;
			}
		}
		return new System.Uri(text, System.UriKind.Absolute);
	}

	/// <summary>
	/// Writes one row per cached key, starting at row A_1, in four columns from A_2: key, code, URL
	/// and reply. A final "COUNT:" row follows. The leading apostrophe keeps the spreadsheet from
	/// reading the text as a number or formula, and a negative code shows an empty reply.
	/// </summary>
	internal void DumpTo(SpreadsheetGear.IRange A_0, int A_1, int A_2)
	{
		int num = 0;
		foreach (int key in results.Keys)
		{
			int num2 = A_2;
			string text = urls.빻(key);
			int num3 = results[key];
			string text2 = ((num3 >= 0) ? responses.빻(num3) : "");
			A_0[A_1, num2++].Value = key;
			A_0[A_1, num2++].Value = num3;
			A_0[A_1, num2++].Value = "'" + text;
			A_0[A_1, num2++].Value = "'" + text2;
			A_1++;
			num++;
		}
		A_0[A_1, A_2++].Value = "COUNT:";
		A_0[A_1, A_2++].Value = num;
	}

	/// <summary>
	/// Returns Found with the reply copied into A_1, Failed after -3, or Pending when the wait
	/// ended early. A -1 key builds a URI and a request and moves to -2; a bad URI or any exception
	/// marks it -3, so it is never retried. A -2 key reuses its request through GetResult(null), so
	/// nothing is sent again.
	/// </summary>
	internal LookupResult Lookup(sg_잗 A_0, ref sg_잗 A_1)
	{
		bool pathIsFile = A_0.뼠();
		int num = sg_썀.ha.븹(ref A_0, (sg_잗.ug[])null);
		byte[] data = null;
		int start = 0;
		int length = 0;
		bool flag = false;
		LookupResult lookupResult;
		lock (this)
		{
			int num2 = urls.븹(ref A_0, (sg_잗.ug[])null, pathIsFile, num);
			System.Uri uri = null;
			if (!results.TryGetValue(num2, out var value))
			{
				results.Add(num2, value = -1);
			}
			PendingRequest pendingRequest = null;
			if (value == -2)
			{
				pendingRequest = pendingRequests[num2];
			}
			else if (value == -1)
			{
				try
				{
					uri = CreateUri(GetWorkbookSet().뼕(), A_0);
					if (uri != null)
					{
						pendingRequest = new PendingRequest(this, num2);
						results[num2] = -2;
						pendingRequests.Add(num2, pendingRequest);
					}
				}
				catch (System.Exception)
				{
				}
				if (pendingRequest == null)
				{
					results[num2] = value = -3;
				}
			}
			if (pendingRequest != null)
			{
				// The owner lock is dropped while waiting so that the completion callback, which
				// needs it, can store the result.
				System.Threading.Monitor.Exit(this);
				value = pendingRequest.GetResult(uri);
				System.Threading.Monitor.Enter(this);
			}
			if (value >= 0)
			{
				SharedStringTable.uk chunk = responses[value];
				chunk.빥()[SharedStringTable.뺲(value)].븹(chunk, out data, out start, out length, out flag);
				lookupResult = LookupResult.Found;
			}
			else
			{
				A_1.뻴();
				lookupResult = (value == -3) ? LookupResult.Failed : LookupResult.Pending;
			}
		}
		if (lookupResult == LookupResult.Found)
		{
			sg_썀.ha.븹(data, start, length, flag, ref A_1);
		}
		return lookupResult;
	}

	/// <summary>
	/// Must run under the owner lock. A null reply becomes -3; otherwise its index in responses
	/// becomes the key's code.
	/// </summary>
	internal int StoreResult(int A_0, string A_1)
	{
		int num = ((A_1 != null) ? responses.븹(new sg_잗(A_1)) : (-3));
		results[A_0] = num;
		pendingRequests.Remove(A_0);
		return num;
	}

	/// <summary>
	/// The 3000 ms timeout matches GetResult's wait. A reply over 131072 bytes makes the buffered
	/// send fail, which ends as -3.
	/// </summary>
	private void CreateHttpClient()
	{
		System.Net.Http.HttpClient client = null;
		client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler
		{
			AutomaticDecompression = System.Net.DecompressionMethods.None,
			UseCookies = false
		});
		client.DefaultRequestHeaders.UserAgent.Add(new System.Net.Http.Headers.ProductInfoHeaderValue("Excel", "16.0"));
		client.MaxResponseContentBufferSize = 131072L;
		client.Timeout = System.TimeSpan.FromMilliseconds(3000.0);
		httpClient = client;
	}
}
