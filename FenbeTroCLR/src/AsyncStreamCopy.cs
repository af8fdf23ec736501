using System;
using System.IO;
using System.Diagnostics;
namespace FenbeTro.CLR
{

public class AsyncStreamCopy: IDisposable
{
	public AsyncStreamCopy(System.IO.Stream from, System.IO.Stream to, UInt64 size, object asyncObject)
	{
		m_fromStream	= from;
		m_toStream		= to;
		m_size = size;
		m_eta = 0;
		m_speedBps = 0;
		m_bytesCopied = 0;
		m_lastError = "";
		m_asyncObj = asyncObject;
		m_paused = false;
		m_done = false;
		m_closeFrom = false;
		m_closeTo = false;

		m_thread = new System.Threading.Thread(m_threadFunc);
	}

	public AsyncStreamCopy(System.IO.Stream from, System.IO.Stream to, UInt64 size)
	{
		m_fromStream	= from;
		m_toStream		= to;
		m_size = size;
		m_eta = 0;
		m_speedBps = 0;
		m_bytesCopied = 0;
		m_lastError = "";
		m_asyncObj = null;
		m_paused = false;
		m_done = false;
		m_closeFrom = false;
		m_closeTo = false;

		m_thread = new System.Threading.Thread(m_threadFunc);
	}

	/// <summary>
	/// A copy still running is aborted first, which closes both streams; otherwise this only drops
	/// references and neither stream is closed here.
	/// </summary>
	private void releaseResources()
	{
		if( m_running )
			abort();
		m_thread = null;
		m_fromStream = null;
		m_toStream = null;
	}

	public void start()
	{
		m_paused = false;
		// This also clears the pause flag, so it resumes a paused copy as well as starting one.
		if(!m_done && !m_running ) {
			m_running = true;
			m_thread.Start();
		}
	}

	public void pause()
	{
		m_paused = true;
	}

	public void abort()
	{
		try {
			m_done = true;
			m_running = false;
			// just kill the thread. 
			//Note: this could lead to data corruption if the thread currently
			// is busy writing to 'to' and 'to' is for example a TCPStream.
			// we then have a partial file written over the connection.. :/
			// what have .Net 4 given us to avoid this..?
			// no..aborting a thread is nasty stuff, but..
			m_thread.Abort();
			m_fromStream.Close();
			m_toStream.Flush();
			m_toStream.Close();
			m_thread = null;
			m_fromStream = null;
			m_toStream = null;
		} catch(System.Exception e){
			m_onError(e.Message);
		}
	}

	public bool Done { get{ return m_done; } }

	public bool Running { get{ return m_running; } }

	public bool Paused { get { return m_paused; } }

	public UInt64 Size {get { return m_size; } }

	public UInt64 Speed {get { return m_speedBps; } }

	public string SpeedStr { get 
		{ 
			if( m_speedBps > 1048576 ) // more than a mega byte. 
			{
				// Shifting by 20 divides by 1048576 and truncates: 1,572,864 B/s shows as "1
				// MB/s".
				UInt64 mB = m_speedBps >> 20;
				return mB.ToString() + " MB/s";
			}
			if( m_speedBps > 1024 )
			{
				UInt64 kB = m_speedBps >> 10;
				return kB.ToString() + " KB/s";
			}
			return m_speedBps.ToString() + " B/s";
		} }

	public UInt64 Copied { get { return m_bytesCopied; } }

	public UInt64 ETA { get { return m_eta; } }

	public string ETAStr { get 
		{
			UInt64 h = 0;
			UInt64 m = 0;
			UInt64 s = m_eta;
			// Parts are not zero-padded: 3725 seconds gives "1:2:5".
			if( s >= 3600 )
			{
				h = s / 3600;
				s -= (h * 3600);
			}
			if( s >= 60 )
			{
				m = s / 60;
				s -= (m * 60);
			}
			return h.ToString() + ":" + m.ToString() + ":" + s.ToString();
		} }

	public UInt32 Progress { get 
		{
			// can cause an overflow. (UInt64 > UInt32).
			if( m_bytesCopied !=0 && m_size != 0 )
				return (UInt32)((((Double)m_bytesCopied) / ((Double)m_size))*100);
			else
				return 0 ;
		} }

	public string LastError { get { return m_lastError; } }

	// the object that called new AsyncStreamCopy
	public object AsyncObject { get { return m_asyncObj; } }

	public bool CloseFromStreamOnComplete 
	{
		get { return m_closeFrom; }
		set { m_closeFrom = value; }
	}

	public bool CloseToStreamOnComplete 
	{
		get { return m_closeTo; }
		set { m_closeTo = value; }
	}

	public event System.EventHandler CopyComplete ;
	/// <summary>
	/// The handler is copied to a local so an unsubscribe between the null check and the call
	/// cannot hit null.
	/// </summary>
	protected void raise_CopyComplete (object sender, System.EventArgs e) { System.EventHandler handler = CopyComplete; if (handler != null) handler(sender, e); } 
	
	public event System.EventHandler Error ;
	protected void raise_Error (object sender, System.EventArgs e) { System.EventHandler handler = Error; if (handler != null) handler(sender, e); } 


	// call me in a new thread..
	protected void m_threadFunc()
	{
		try {
			m_running = true;
			const int bufSize = 2048;
			Byte[] buf = new Byte[bufSize];
			Stopwatch timer = new Stopwatch();
			timer.Start();
			UInt64 bytesReadSinceLastTimer = 0;

			while( ! m_done ) {
				if( !m_paused ) {
					int b = m_fromStream.Read( buf, 0, bufSize );
					m_toStream.Write( buf, 0, b );

					UInt64 ub = (UInt64)b;
					m_bytesCopied += ub;
					bytesReadSinceLastTimer += ub;

					// A Read of 0 bytes means the source is exhausted. m_onComplete then runs on
					// the copy thread, so CopyComplete handlers run there too, not on the caller's
					// thread.
					if( b == 0 ) {
						// end of file...
						m_done = true;
						m_onComplete();
						break;
					}
					// every second, set timer...
					if( timer.ElapsedMilliseconds > 1000) {
						timer.Stop();
						// Speed is bytes since the last sample over elapsed seconds: 3,000,000
						// bytes in 1.5 s gives 2,000,000 B/s.
						Double seconds = (((Double)timer.ElapsedMilliseconds) / 1000.0);
						if(bytesReadSinceLastTimer > 0 ) 
							m_speedBps = (UInt64)(bytesReadSinceLastTimer / seconds);
						else m_speedBps = 0;

						// ETA is remaining bytes over speed: 10,000,000 left at 2,000,000 B/s
						// gives 5 seconds.
						if(m_size > 0 && m_speedBps > 0 && m_size > m_bytesCopied)
							m_eta = (m_size - m_bytesCopied) / m_speedBps;
						else m_eta = 0;
						bytesReadSinceLastTimer = 0;
						timer.Reset();
						timer.Start();
					}
				} else {
					// paused!
					m_speedBps = 0;
					m_eta = 0;
					// Poll every 10 ms while paused instead of spinning.
					System.Threading.Thread.Sleep(10);
				}
			}
		} catch( System.Threading.ThreadAbortException )	{
			m_running = false;
		} catch(System.Exception e) {
			m_running = false;
			m_onError(e.Message);
		}
	}

	protected void m_onComplete ()
	{
		try {
			if( m_closeFrom )
				m_fromStream.Close();
			if( m_closeTo ) {
				m_toStream.Flush();
				m_toStream.Close();
			}
		} catch( System.Exception e ) {
			// The data may not have reached its target, so this is an error, not a completion.
			m_running = false;
			m_onError(e.Message);
			return;
		}

		try {
			m_running = false;
			raise_CopyComplete ( this, new System.EventArgs() );
		} catch( System.Exception ) {
		}
	}

	protected void m_onError ( string msg )
	{
		try {
			m_lastError = msg;
			raise_Error ( this, new System.EventArgs() );
		} catch( System.Exception ) {
		}
	}

	protected virtual void Dispose( bool disposing )
	{
		if( disposing )
			releaseResources();
	}

	public void Dispose()
	{
		Dispose( true );
		GC.SuppressFinalize( this );
	}


	private System.IO.Stream		m_fromStream;
	private System.IO.Stream		m_toStream;

	private UInt64				m_size;
	private UInt64				m_speedBps;
	private UInt64				m_bytesCopied;
	private UInt64				m_eta;
	private string				m_lastError;
	private System.Threading.Thread	m_thread;
	private object				m_asyncObj;
	private bool					m_paused;
	private bool					m_done;
	private bool					m_running;
	private bool					m_closeFrom;
	private bool					m_closeTo;

}
}
