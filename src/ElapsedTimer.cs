/*
 * Measures elapsed time from Stopwatch timestamps packed into one long. A positive value is the
 * start timestamp of a running timer; zero or a negative value is the negated elapsed tick count
 * of a stopped one. Stop, Resume and Exclude adjust that value with plain arithmetic, and every
 * reading goes through ElapsedTicks scaled by the precomputed per-tick factors.
 */
using System;
using System.Diagnostics;

internal struct ElapsedTimer
{
  private long ticks;
  private static readonly double SecondsPerTick = 1.0 / (double) ElapsedTimer.Frequency();
  private static readonly double MillisecondsPerTick = 1000.0 / (double) ElapsedTimer.Frequency();

  private static bool IsStartTimestamp(long value) => value > 0L;

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsRunning() => this.ticks > 0L;

  [System.Runtime.CompilerServices.SpecialName]
  internal long ElapsedMilliseconds() => (long) Math.Round((double) this.ElapsedTicks() * ElapsedTimer.MillisecondsPerTick);

  [System.Runtime.CompilerServices.SpecialName]
  internal double ElapsedSeconds() => (double) this.ElapsedTicks() * ElapsedTimer.SecondsPerTick;

  internal static double TicksToSeconds(long tickCount) => (double) tickCount * ElapsedTimer.SecondsPerTick;

  [System.Runtime.CompilerServices.SpecialName]
  internal double ElapsedSecondsRounded1() => Math.Round(this.ElapsedSeconds(), 1);

  [System.Runtime.CompilerServices.SpecialName]
  internal double ElapsedSecondsRounded2() => Math.Round(this.ElapsedSeconds(), 2);

  [System.Runtime.CompilerServices.SpecialName]
  internal double ElapsedSecondsRounded3() => Math.Round(this.ElapsedSeconds(), 3);

  [System.Runtime.CompilerServices.SpecialName]
  internal long ElapsedTicks()
  {
    long value = this.ticks;
    return !ElapsedTimer.IsStartTimestamp(value) ? -value : ElapsedTimer.Timestamp() - value;
  }

  internal TimeSpan Elapsed() => TimeSpan.FromSeconds(this.ElapsedSeconds());

  /// <summary>
  /// Makes a stopped timer already holding elapsedTicks, stored negated.
  /// </summary>
  internal ElapsedTimer(long elapsedTicks) => this.ticks = -elapsedTicks;

  internal static long Timestamp() => Stopwatch.GetTimestamp();

  internal static long Frequency() => Stopwatch.Frequency;

  internal static ElapsedTimer StartNew() => new ElapsedTimer()
  {
    ticks = ElapsedTimer.Timestamp()
  };

  /// <summary>
  /// Subtracting the other timer's ticks makes this timer's reading grow by that amount, running or
  /// stopped: stopped at 100 (ticks -100) with other at 30 gives -130, read as 130.
  /// </summary>
  internal void Exclude(ElapsedTimer other) => this.ticks -= other.ElapsedTicks();

  /// <summary>
  /// On a running timer, start - now is minus the elapsed time, which freezes the reading; Resume
  /// adds now back, giving a shifted start that continues from the frozen total.
  /// </summary>
  internal void Stop() => this.ticks -= ElapsedTimer.Timestamp();

  internal void Resume() => this.ticks += ElapsedTimer.Timestamp();

  internal void Restart() => this.ticks = ElapsedTimer.Timestamp();
}
