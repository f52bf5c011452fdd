/*
 * Wraps a WeakReference<T> in a struct so that a target can be held without keeping it alive. A
 * default instance has no reference, so Target, TryGetTarget and SetTarget throw
 * NullReferenceException, while SafeTarget returns null and Assign creates the reference. Copies
 * of the struct share one WeakReference.
 */
using System;

internal struct WeakRef<T> where T : class
{
    internal WeakRef(T target)
    {
        reference = new WeakReference<T>(target);
    }

    internal T Target
    {
        get
        {
            T target;
            // If the target has been collected, target is left null.
            reference.TryGetTarget(out target);
            return target;
        }
    }

    internal T SafeTarget
    {
        get
        {
            if (reference != null)
            {
                T target;
                reference.TryGetTarget(out target);
                return target;
            }
            return default(T);
        }
    }

    internal bool TryGetTarget(out T target)
    {
        return reference.TryGetTarget(out target);
    }

    internal void SetTarget(T target)
    {
        reference.SetTarget(target);
    }

    internal void Assign(T target)
    {
        if (reference == null)
        {
            reference = new WeakReference<T>(target);
            return;
        }
        reference.SetTarget(target);
    }

    internal object Reference
    {
        get
        {
            return reference;
        }
    }

    private WeakReference<T> reference;
}
