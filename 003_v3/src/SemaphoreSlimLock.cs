using System;
using System.Threading;
using System.Threading.Tasks;

namespace Drarotor.Pawn.Common;

/// <summary>
/// Блокировка через SemaphoreSlim
/// </summary>
public sealed class SemaphoreSlimLock : IDisposable
{
    private readonly SemaphoreSlim _semaphore;

    public SemaphoreSlimLock()
    {
        // Initial and maximum count of 1 make this a mutual-exclusion lock. A count of 0 means it
        // is held.
        _semaphore = new SemaphoreSlim(1, 1);
    }

    /// <summary>
    /// Заблокирован
    /// </summary>
    public bool IsLocked()
    {
        // Snapshot only. Another thread may take or release the lock right after this returns.
        return _semaphore.CurrentCount == 0;
    }

    /// <summary>
    /// Блокировка до разблокировки. Для получения функции disposable надо:
    ///     using var locker = _semLock.Wait();
    /// </summary>  
    public Releaser Wait()
    {
        // Without a timeout this returns only after the lock is acquired, so Releaser keeps its
        // default Result of true.
        _semaphore.Wait();
        return new Releaser(_semaphore);
    }

    /// <summary>
    /// Блокировка до разблокировки с проверкой отмены. Для получения функции disposable надо:
    ///     using var locker = _semLock.Wait(cancellationToken);
    /// </summary>  
    public Releaser Wait(CancellationToken cancellationToken)
    {
        // If cancelled, this throws before any Releaser exists, so there is nothing to release.
        _semaphore.Wait(cancellationToken);
        return new Releaser(_semaphore);
    }

    /// <summary>
    /// Блокировка до разблокировки с таймаутом. Для получения функции disposable надо:
    ///     using var locker = _semLock.Wait(timeout);
    /// </summary>  
    public Releaser Wait(TimeSpan timeout)
    {
        // False on timeout. The Releaser then will not release, and callers must check Result
        // before entering the guarded section.
        var result = _semaphore.Wait(timeout);
        return new Releaser(_semaphore, result);
    }

    /// <summary>
    /// Блокировка до разблокировки с таймаутом и отменой. Для получения функции disposable надо:
    ///     using var locker = _semLock.Wait(timeout, cancellationToken);
    /// </summary>  
    public Releaser Wait(TimeSpan timeout, CancellationToken cancellationToken)
    {
        var result = _semaphore.Wait(timeout, cancellationToken);
        return new Releaser(_semaphore, result);
    }

    /// <summary>
    /// Блокировка до разблокировки с таймаутом. Для получения функции disposable надо:
    ///     using var locker = _semLock.Wait(millisecondsTimeout);
    /// </summary>  
    public Releaser Wait(int millisecondsTimeout)
    {
        var result = _semaphore.Wait(millisecondsTimeout);
        return new Releaser(_semaphore, result);
    }

    /// <summary>
    /// Блокировка до разблокировки с таймаутом и отменой. Для получения функции disposable надо:
    ///     using var locker = _semLock.Wait(millisecondsTimeout, cancellationToken);
    /// </summary>  
    public Releaser Wait(int millisecondsTimeout, CancellationToken cancellationToken)
    {
        var result = _semaphore.Wait(millisecondsTimeout, cancellationToken);
        return new Releaser(_semaphore, result);
    }

    public async Task<Releaser> LockAsync()
    {
        await _semaphore.WaitAsync();
        return new Releaser(_semaphore);
    }

    public async Task<Releaser> LockAsync(CancellationToken cancellationToken)
    {
        await _semaphore.WaitAsync(cancellationToken);
        return new Releaser(_semaphore);
    }

    public async Task<Releaser> LockAsync(TimeSpan timeout)
    {
        var result = await _semaphore.WaitAsync(timeout);
        return new Releaser(_semaphore, result);
    }

    public async Task<Releaser> LockAsync(TimeSpan timeout, CancellationToken cancellationToken)
    {
        var result = await _semaphore.WaitAsync(timeout, cancellationToken);
        return new Releaser(_semaphore, result);
    }

    public async Task<Releaser> LockAsync(int millisecondsTimeout)
    {
        var result = await _semaphore.WaitAsync(millisecondsTimeout);
        return new Releaser(_semaphore, result);
    }

    /// <summary>
    /// Блокировка до разблокировки с таймаутом и отменой. Для получения функции disposable надо:
    ///     using var locker = await _semLock.LockAsync(millisecondsTimeout, cancellationToken);
    /// </summary>  
    public async Task<Releaser> LockAsync(int millisecondsTimeout, CancellationToken cancellationToken)
    {
        var result = await _semaphore.WaitAsync(millisecondsTimeout, cancellationToken);
        return new Releaser(_semaphore, result);
    }

    public void Dispose()
    {
        // Releasers still outstanding will call Release on the disposed semaphore.
        _semaphore.Dispose();
    }

    public sealed class Releaser : IDisposable
    {
        private readonly SemaphoreSlim _semaphore;

        /// <summary>
        /// Результат WaitXx метода SemaphoreSlim. У метода без таймаута это всегда true
        /// У метода с таймаутом результат может различаться если таймаут сработал.
        /// UPD: по документации у методов DisposedException не бросают, поэтому свойство полезно при вызсове Dispose
        /// </summary>
        public bool Result { get; }

        internal Releaser(SemaphoreSlim semaphore, bool result = true)
        {
            _semaphore = semaphore;
            Result = result;
        }

        public void Dispose()
        {
            // Release only what was acquired. An extra Release would push the count above 1, and
            // SemaphoreSlim throws on that. Each acquired Releaser must be disposed exactly once.
            if (Result)
            {
                _semaphore.Release();
            }
        }
    }
}
