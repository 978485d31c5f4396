/*
 * HTMLInfo carries an HTML string together with scroll offsets and height, and WaitCursorFix shows
 * a wait cursor on a form, optionally disabling it and its menu items, then restores the saved
 * state when disposed.
 */
using System;
using System.Windows.Forms;

namespace LanraRel.CodeReview
{
	/// <summary>
	/// Holder of an HTML string, and ways to get results back w/o marshalling.
	/// </summary>
	internal class HTMLInfo
	{
		public string sHTML;
		public int scrollTop;
		public int scrollLeft;
		/// <summary>
		/// Volatile, so a read on one thread sees a write made on another without a lock.
		/// </summary>
		public volatile int scrollHeight;

		public HTMLInfo(string _sHTML)
		{
			sHTML = _sHTML;
			scrollTop = 0;
			scrollLeft = 0;
			scrollHeight = 0;
		}
	};

	internal class WaitCursorFix : IDisposable
	{
		private Cursor _saveCursor;
		private bool _saveUseWaitCursor;
		private bool _saveEnabled;
		private Form _f;

		public WaitCursorFix(Form f, bool disableForm)
		{
			_f = f;
			_saveCursor = f.Cursor;
			_saveUseWaitCursor = f.UseWaitCursor;
			_saveEnabled = f.Enabled;
			f.UseWaitCursor = true;
			f.Cursor = Cursors.WaitCursor;
			// DoEvents lets the cursor change show before the caller's work starts.
			Application.DoEvents();
			if (disableForm)
				EnableForm(false);
		}

		public WaitCursorFix(Form f) : this(f, false)
		{
		}

		private void EnableForm(bool enable)
		{
			_f.Enabled = enable;
			if (_f.Menu != null)
				foreach(MenuItem mi in _f.Menu.MenuItems)
					mi.Enabled = enable;
		}

		public void Dispose()
		{
			// _f is cleared after restoring, so a second Dispose does nothing.
			if (_f != null)
			{
				EnableForm(_saveEnabled);
				_f.UseWaitCursor = _saveUseWaitCursor;
				_f.Cursor = _saveCursor;
				_f = null;
				GC.SuppressFinalize(this);
				Application.DoEvents();
			}
		}

		~WaitCursorFix() { Dispose(); }
	}
}
