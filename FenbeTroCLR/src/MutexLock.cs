using System;
using System.Threading;

namespace FenbeTro.CLR
{
	/// <summary>
	/// MutexLock class waits on a given mutex and holds it.
	/// The lock continues to prevent others from access until the instance is disposed.
	/// MutexLock can be used as a protection mechanism.
	/// </summary>
	public class MutexLock: IDisposable
	{
		private Mutex m_mutex;

		/// <summary>
		/// The constructor will take the mutex and lock it
		/// </summary>
		///
		/// <param name="mutex">The mutex to lock</param>		

		public MutexLock(Mutex mutex)
		{
			m_mutex = mutex;
			// Waits with no timeout; throws AbandonedMutexException if a previous owner ended
			// without releasing.
			m_mutex.WaitOne();
		}

		/// <summary>
		/// Release the mutex so that others may access it
		/// </summary>
		private void Unlock()
		{
			m_mutex.ReleaseMutex();
		}

		/// <summary>
		/// Release the mutex so others may access it
		/// </summary>
        protected virtual void Dispose( bool disposing )
		{
			if (disposing) {
				// Must run on the thread that constructed this instance, since a mutex belongs to
				// the thread that acquired it.
				m_mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// The IDisposable interface dictates that we create a Dispose method
		/// that calls our utility Dispose method.  It is called either by the 
		/// user or the class manager to tell us that it is time to release any
		/// resources we are using.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
