/*
 * Closes the held session asynchronously: CloseSessionAsync awaits the session's own close,
 * releases the session when that yields true, and HandleChangeAsync starts that close for two
 * change kinds.
 */
using sg;
using SpreadsheetGear;
using System.Threading.Tasks;

internal class AsyncCloseCoordinator
{
  private sg_ꀊ owner;

  private sg_閍 session;

  private bool isClosing;

  private bool isEnabled;

  private sg_酛 state;

  internal AsyncCloseCoordinator(sg_ꀊ A_0)
  {
    this.owner = A_0;
    this.isEnabled = true;
  }

  internal bool HasOpenSession
  {
    get
    {
      if (this.session != null)
      {
        return this.session.裷();
      }
      return false;
    }
  }

  internal Task<bool> CloseSessionAsync(ame A_0)
  {
    return this.CloseSessionAsync(A_0, sg_迵.詝);
  }

  internal async Task<bool> CloseSessionAsync(ame A_0, sg_迵 A_1)
  {
    if (this.HasOpenSession && !this.isClosing)
    {
      // Set before awaiting, so a call that arrives mid-close skips the close instead of starting
      // a second one.
      this.isClosing = true;
      try
      {
        if (await sg_ⅳ.裷<bool>(this.session.裷(A_0, A_1)))
        {
          this.ReleaseSession();
        }
      }
      finally
      {
        this.isClosing = false;
      }
    }
    // True when no open session remains, or when this call found another close already running.
    return !this.HasOpenSession || this.isClosing;
  }

  internal Task HandleChangeAsync(ame A_0, object A_1, sg_ꂽ A_2)
  {
    if (A_2.詝() != sg_鍴.迵)
    {
      if (A_2.詝() != sg_鍴.邨)
      {
        return sg_ⅳ.fzj;
      }
      return this.CloseSessionAsync(A_0);
    }
    if (A_2.轂() != default(sg_依))
    {
      return sg_ⅳ.fzj;
    }
    return this.CloseSessionAsync(A_0);
  }

  private void ReleaseSession()
  {
    if (this.session != null)
    {
      this.session.親();
      this.session = (sg_閍) null;
    }
    this.state = sg_酛.裷;
  }
}
