/*
 * Counts nested holds on a calculation context. The outermost HoldAsync waits until the context's
 * threads allow work, updates any attached binding, and may flush pending calculation; the
 * matching outermost release hands control back. Callers pair each hold with one release, and only
 * the 0→1 and 1→0 transitions reach the context.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

internal class RT_Object
{
  /// <summary>
  /// Nesting depth of holds; inner holds and releases only change this count.
  /// </summary>
  private int _hold = 0;
  private RT_Binding? _binding = null;

  readonly internal RT_Context target;

  internal RT_Threads
    Threads
    => target.RT_Threads;

  internal RT_Object(RT_Context target)
    => this.target = target;

  internal void
    Bind(
      RefreshStage stage,
      RT_Binding   binding)
  {
    _binding = binding;
    binding.Bind(this);
  }

  internal async Task
    HoldAsync()
  {
    if (_hold == 0)
    {
      Task task = Threads.CheckForContinueAsync();

      if (!task.IsCompleted)
      {
        // The binding is cleared only while a wait is really pending; a check that finishes
        // synchronously skips the clear. After the wait, or at once, the binding is marked
        // working.
        if (_binding != null)
          _binding.Clear();

        await RT_Async2.Ok(task);
      }

      if (_binding != null)
        _binding.Working();
    }

    _hold++;

    // Checked after the increment, so pending calculation is flushed on the outermost hold only,
    // never on nested ones.
    if (_hold == 1 && target.HasPendingCalc())
    {
      await RT_Async2.Ok(
              target.FC_ReleaseAsyncInt(this, false));
    }
  }

  internal async Task
    ReleaseAsync()
  {
    // Only the outermost release flushes with true. Release(false) then runs the continue check
    // with its flag off and drops the count to zero.
    if (_hold == 1)
      await target.FC_ReleaseAsyncInt(this, true);

    Release(false);
  }

  internal void
    Release(bool allowAIScalc = true)
  {
    if (_hold == 1)
    {
      Threads
        .CheckForContinue(allowAIScalc);
    }

    // Every release decrements, so an unmatched release takes the count below zero.
    _hold--;
  }

  internal enum
    RefreshStage
  {
    Phase0 = 0,
    Phase1 = 1,
    Phase2 = 2,
    Phase3 = 3,
    Phase4 = 4,
    Phase5 = 5,
    Phase6 = 6,
    Phase7 = 7,
    Phase8 = 8,
    Phase9 = 9,
    Phase10 = 10,
    Phase11 = 11,
    Phase12 = 12,
    Phase13 = 13,
    Phase14 = 14,
    Phase15 = 15,
    Phase16 = 16,
    Phase17 = 17,
    Phase18 = 18,
    Phase19 = 19,
    Phase20 = 20,
    Phase21 = 21,
    Phase22 = 22,
    Phase23 = 23,
    Phase24 = 24,
    Phase25 = 25,
    Phase26 = 26,
    Phase27 = 27,
    Phase28 = 28,
    Phase29 = 29,
    Phase30 = 30,
    Phase31 = 31,
    Phase32 = 32,
    Phase33 = 33,
    Phase34 = 34,
    Phase35 = 35,
    Phase36 = 36,
    Phase37 = 37,
    Phase38 = 38,
    Phase39 = 39,
    Phase40 = 40,
    Phase41 = 41,
    Phase42 = 42,
    Phase43 = 43,
    Phase44 = 44,
    Phase45 = 45,
    Phase46 = 46,
    Phase47 = 47,
    Phase48 = 48,
    Phase49 = 49,
    Phase50 = 50,
    Phase51 = 51,
    Phase52 = 52,
    Phase53 = 53,
    Phase54 = 54,
    Phase55 = 55,
    Phase56 = 56,
    Phase57 = 57,
    Phase58 = 58,
    Phase59 = 59
  }
}
