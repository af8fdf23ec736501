/*
 * Turns a WinForms form into a borderless window that supplies its own dragging, edge resizing,
 * border drawing and close button. Mouse presses on the form, its close button, or any control
 * passed to AddControlAsMoveHandle all go to Window_MouseDown. That method starts a resize if the
 * press lands within 8 pixels of an edge of the form itself while Resizeable is set, and a drag
 * otherwise. Window_MouseMove then sets Location and Size from the state captured at the press,
 * and Window_MouseUp ends both and raises the end events. The close button only raises
 * CloseButtonClicked, and BottomMost is reapplied from WndProc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FenbeTro.CLR
{
    public class BorderlessWindow : Form
    {
        /// <summary>
        /// Backing delegates for the custom events below; the add and remove accessors combine into
        /// and remove from these, and the raise_ methods invoke them.
        /// </summary>
        private EventHandler m_resizeStartHandler;
        private EventHandler m_resizeEndHandler;
        private EventHandler m_moveStartHandler;
        private EventHandler m_moveEndHandler;
        private EventHandler m_closeButtonClickedHandler;
        private Button CloseButton;
        /// <summary>
        /// True from a press that did not start a resize until the next mouse-up; while set,
        /// MouseMove moves the form.
        /// </summary>
        private bool m_dragging;
        /// <summary>
        /// Screen cursor position and form Location captured at the start of a drag; MouseMove adds
        /// the cursor's movement since then to the saved Location.
        /// </summary>
        private Point m_dragCursorPoint;
        private Point m_dragFormPoint;
        /// <summary>
        /// True from a press in an edge zone of the form until the next mouse-up; while set,
        /// MouseMove resizes instead of dragging.
        /// </summary>
        private bool m_resizing;
        /// <summary>
        /// Location, press point in client coordinates, and Size captured at the start of a resize,
        /// so each MouseMove recomputes from the start rather than adding up small steps.
        /// </summary>
        private Point m_previousLocation;
        private Point m_offset;
        private Size m_previousSize;
        /// <summary>
        /// Edge-zone flags taken from the press or hover point: x is the left zone, y the top, w
        /// the right and h the bottom, each 8 pixels deep. Two flags together mark a corner.
        /// </summary>
        private bool m_resize_x;
        private bool m_resize_y;
        private bool m_resize_w;
        private bool m_resize_h;
        private bool m_resizeable;
        private bool m_border;
        private bool m_showCloseButton;
        private bool m_bottomMost;
        private Pen m_borderPen;

        public BorderlessWindow()
        {
            this.CloseButton = new System.Windows.Forms.Button();
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            // Placeholder spot; BorderlessWindow_SizeChanged moves the button to the top-right
            // corner.
            this.CloseButton.Location = new System.Drawing.Point(364, 3);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(22, 23);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.TabStop = false;
            this.CloseButton.Text = "X";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // The close button shares the window's mouse handlers, so a press on it counts as a
            // press on a control other than the form. Such a press always starts a drag and never
            // a resize.
            this.CloseButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Window_MouseDown);
            this.CloseButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Window_MouseMove);
            this.CloseButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Window_MouseUp);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // ClientSize is set before SizeChanged is hooked up below, so the button keeps its
            // placeholder spot until OnLoad or a later resize places it.
            this.ClientSize = new System.Drawing.Size(389, 349);
            this.Controls.Add(this.CloseButton);
            this.Name = "BorderlessWindow";
            this.SizeChanged += new System.EventHandler(this.BorderlessWindow_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Window_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Window_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Window_MouseUp);
            this.ResumeLayout(false);
            // Goes through the overriding property below, which always stores None.
            FormBorderStyle = FormBorderStyle.None;
            m_dragging = false;
            m_dragCursorPoint = new Point(0, 0);
            m_dragFormPoint = new Point(0, 0);
            m_resizing = false;
            m_previousLocation = new Point(0, 0);
            m_offset = new Point(0, 0);
            m_previousSize = new Size(0, 0);
            m_resize_x = false;
            m_resize_y = false;
            m_resize_w = false;
            m_resize_h = false;
            m_resizeable = true;
            m_border = true;
            m_showCloseButton = true;
            // Default border color is black; BorderColor replaces this pen.
            m_borderPen = new Pen(Color.Black);
            m_bottomMost = false;

        }



        #region Properties

        public new virtual FormBorderStyle FormBorderStyle
        {
            get
            {
                return base.FormBorderStyle;
            }
            set
            {
                // The assigned value is ignored, so the form stays borderless whatever callers
                // set.
                base.FormBorderStyle = FormBorderStyle.None;
            }
        }



        public virtual bool ShowBorder
        {
            get
            {
                return m_border;
            }
            set
            {
                // Only stores the flag; OnPaint reads it, so the change shows on the next repaint.
                m_border = value;
            }
        }

        public virtual Color BorderColor
        {
            get
            {
                return m_borderPen.Color;
            }
            set
            {
                // A new pen is made for every color change, and the old one is disposed.
                m_borderPen.Dispose();
                m_borderPen = new Pen(value);
            }
        }


        public virtual bool Resizeable
        {
            get
            {
                return m_resizeable;
            }
            set
            {
                m_resizeable = value;
            }
        }

        public virtual bool ShowCloseButton
        {
            get
            {
                return m_showCloseButton;
            }
            set
            {
                m_showCloseButton = value;
                // Hiding the button also stops it from taking presses, so it can no longer start a
                // drag.
                this.CloseButton.Visible = value;
            }
        }


        public bool BottomMost
        {
            get
            {
                return m_bottomMost;
            }
            set
            {
                // Setting false only clears the flag, which stops WndProc from repeating the call;
                // this setter does no z-order change in that case.
                m_bottomMost = value;
                if (value)
                {
                    // Reading Handle creates the window handle if it does not exist yet, so this
                    // can run before the form is shown.
                    NativeMethods.SetWindowPos(this.Handle, NativeMethods.HWND_BOTTOM, 0, 0, 0, 0, 19);
                }
            }
        }

        #endregion // Properties

        #region Methods


        protected override void WndProc(ref Message m)
        {
            // While BottomMost is set, each message 70 triggers the same SetWindowPos call as the
            // property setter and zeroes the result. The message is still passed to base.WndProc
            // afterwards.
            if (m_bottomMost && m.Msg == 70)
            {
                NativeMethods.SetWindowPos(this.Handle, NativeMethods.HWND_BOTTOM, 0, 0, 0, 0, 19);
                m.Result = IntPtr.Zero;
            }
            base.WndProc(ref m);
        }

        #endregion // Methods

        #region Additional Move Handles

        /// <summary>
        /// Lets a child control, such as a title label, drag the window. Its sender is never the
        /// form, so presses on it always drag and never resize.
        /// </summary>
        public void AddControlAsMoveHandle(Control c)
        {
            c.MouseDown += new MouseEventHandler(Window_MouseDown);
            c.MouseUp += new MouseEventHandler(Window_MouseUp);
            c.MouseMove += new MouseEventHandler(Window_MouseMove);
        }

        public void RemoveControlAsMoveHandle(Control c)
        {
            // Removal matches by target and method, so it undoes one earlier
            // AddControlAsMoveHandle on the same control.
            c.MouseDown -= Window_MouseDown;
            c.MouseUp -= Window_MouseUp;
            c.MouseMove -= Window_MouseMove;
        }

        #endregion // Additional Move Handles

        #region Events

        public virtual event EventHandler ResizeStart
        {
            // Synchronized locks on the instance, so concurrent add and remove calls on this event
            // do not lose each other's changes to the delegate field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_resizeStartHandler = (EventHandler)System.Delegate.Combine(m_resizeStartHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_resizeStartHandler = (EventHandler)System.Delegate.Remove(m_resizeStartHandler, value);
            }
        }
        protected virtual void raise_ResizeStart(object sender, EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot turn it into a null invocation.
            EventHandler handler = m_resizeStartHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public virtual event EventHandler ResizeEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_resizeEndHandler = (EventHandler)System.Delegate.Combine(m_resizeEndHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_resizeEndHandler = (EventHandler)System.Delegate.Remove(m_resizeEndHandler, value);
            }
        }
        protected virtual void raise_ResizeEnd(object sender, EventArgs e)
        {
            EventHandler handler = m_resizeEndHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler MoveStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_moveStartHandler = (EventHandler)System.Delegate.Combine(m_moveStartHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_moveStartHandler = (EventHandler)System.Delegate.Remove(m_moveStartHandler, value);
            }
        }
        protected void raise_MoveStart(object sender, EventArgs e)
        {
            EventHandler handler = m_moveStartHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler MoveEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_moveEndHandler = (EventHandler)System.Delegate.Combine(m_moveEndHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_moveEndHandler = (EventHandler)System.Delegate.Remove(m_moveEndHandler, value);
            }
        }
        protected void raise_MoveEnd(object sender, EventArgs e)
        {
            EventHandler handler = m_moveEndHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler CloseButtonClicked
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_closeButtonClickedHandler = (EventHandler)System.Delegate.Combine(m_closeButtonClickedHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_closeButtonClickedHandler = (EventHandler)System.Delegate.Remove(m_closeButtonClickedHandler, value);
            }
        }
        protected void raise_CloseButtonClicked(object sender, EventArgs e)
        {
            EventHandler handler = m_closeButtonClickedHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion // Events

        #region Eventhandlers

        /// <summary>
        /// The border is drawn after the base paint, so it lies on top of whatever the base
        /// painted.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_border)
            {
                // With a one-pixel pen, the rectangle runs from pixel 1 to Width-1 across and from
                // 1 to Height-1 down. Width and Height equal the client size here because the form
                // has no border.
                e.Graphics.DrawRectangle(m_borderPen, 1, 1, this.Width - 2, this.Height - 2);
            }
        }

        /// <summary>
        /// Places the close button again once the form is scaled: where font scaling applies (as
        /// under Mono), it moves the button after SizeChanged has placed it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Placing the button before base.OnLoad means handlers of the Load event already see
            // the button in its final spot.
            BorderlessWindow_SizeChanged(this, e);
            base.OnLoad(e);
        }

        protected void BorderlessWindow_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the button 2 pixels from the top and right edges, inside the drawn border; for
            // a width of 389 and a button width of 22, Left becomes 365.
            CloseButton.Top = 2;
            CloseButton.Left = this.Width - 2 - CloseButton.Width;
        }


        protected void Window_MouseDown(object sender, MouseEventArgs e)
        {

            // Coordinates are relative to the sender, so for a child control these flags describe
            // that control's own edges. The resize branch only runs when the sender is the form.
            m_resize_x = e.X < 8;
            m_resize_y = e.Y < 8;
            m_resize_h = e.Y > (Height - 8);
            m_resize_w = e.X > (Width - 8);

            if ((m_resize_x || m_resize_y || m_resize_w || m_resize_h) && (((Control)sender == this) && m_resizeable))
            {
                m_resizing = true;
                // Snapshot for MouseMove: size and location before the resize, and the press point
                // in client coordinates, which gives the cursor's distance from the dragged edge.
                m_previousSize = Size;
                m_previousLocation = Location;
                m_offset = e.Location;
                raise_ResizeStart(this, e);
            }
            else
            {
                m_dragging = true;
                // Cursor.Position is in screen coordinates, so the drag math works the same
                // whichever control got the press.
                m_dragCursorPoint = Cursor.Position;
                m_dragFormPoint = Location;
                // The press args are passed through as the event args, so MoveStart handlers can
                // cast them to MouseEventArgs.
                raise_MoveStart(this, e);
            }

        }

        protected void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragging)
            {
                // Example: drag started with the cursor at (500,300) and the form at (100,100);
                // with the cursor now at (520,290), dif is (20,-10) and the form moves to
                // (120,90).
                Point dif = Point.Subtract(Cursor.Position, new Size(m_dragCursorPoint));
                Location = Point.Add(m_dragFormPoint, new Size(dif));
            }
            else if (m_resizing)
            {
                // Screen position of the cursor, compared below with the screen Location saved at
                // the press.
                Point mouse = PointToScreen(e.Location);

                if (m_resize_x)
                {
                    if (m_resize_y)    // NW
                    {
                        int dif_x = m_previousLocation.X - mouse.X;
                        // Left and top edges move, so the size grows by the distance from the old
                        // edge to the cursor, plus the press offset. That keeps the same gap
                        // between the cursor and the edge. Location is then recomputed so the
                        // right and bottom edges stay where they were.
                        Width = m_previousSize.Width + m_offset.X + dif_x;
                        int dif_y = m_previousLocation.Y - mouse.Y;
                        Height = m_previousSize.Height + m_offset.Y + dif_y;
                        // Reads the Width and Height just assigned, so the opposite edges stay
                        // fixed at the size the form actually took.
                        Location = new Point(m_previousSize.Width + m_previousLocation.X - this.Width, m_previousSize.Height + m_previousLocation.Y - this.Height);
                    }
                    else if (m_resize_h) // SW
                    {
                        int dif_x = m_previousLocation.X - mouse.X;
                        Width = m_previousSize.Width + m_offset.X + dif_x;
                        // Bottom edge: the cursor's current distance from the old top, minus the
                        // press offset, is how far the bottom edge moved. Example: top at 100,
                        // press at client y 296 and cursor now at screen y 420, so dif_y is 24.
                        int dif_y = mouse.Y - m_previousLocation.Y - m_offset.Y;
                        Height = m_previousSize.Height + dif_y;
                        Location = new Point(m_previousSize.Width + m_previousLocation.X - Width, m_previousLocation.Y);
                    }
                    else // W
                    {
                        int dif_x = m_previousLocation.X - mouse.X;
                        // Example: form at x 100 and 400 wide, pressed at client x 3, cursor now
                        // at screen x 80: dif_x is 20, Width becomes 423, and Location.X becomes
                        // 400 + 100 - 423 = 77. The right edge stays at 500.
                        Width = m_previousSize.Width + m_offset.X + dif_x;
                        Location = new Point(m_previousSize.Width + m_previousLocation.X - Width, m_previousLocation.Y);
                    }
                }
                else if (m_resize_w)
                {
                    if (m_resize_y)    // NE
                    {
                        int dif_x = mouse.X - m_previousLocation.X - m_offset.X;
                        Width = m_previousSize.Width + dif_x;
                        int dif_y = m_previousLocation.Y - mouse.Y;
                        Height = m_previousSize.Height + m_offset.Y + dif_y;
                        Location = new Point(m_previousLocation.X, m_previousSize.Height + m_previousLocation.Y - this.Height);
                    }
                    else if (m_resize_h) // SE
                    {
                        int dif_x = mouse.X - m_previousLocation.X - m_offset.X;
                        Width = m_previousSize.Width + dif_x;
                        int dif_y = mouse.Y - m_previousLocation.Y - m_offset.Y;
                        // For the bottom-right corner only the size changes, so Location keeps its
                        // value and the top-left corner stays put.
                        Height = m_previousSize.Height + dif_y;
                    }
                    else // E
                    {
                        int dif_x = mouse.X - m_previousLocation.X - m_offset.X;
                        Width = m_previousSize.Width + dif_x;
                    }
                }
                else if (m_resize_y) //N
                {
                    int dif_y = m_previousLocation.Y - mouse.Y;
                    Height = m_previousSize.Height + m_offset.Y + dif_y;
                    Location = new Point(m_previousLocation.X, m_previousSize.Height + m_previousLocation.Y - this.Height);
                }
                else if (m_resize_h) // S
                {
                    int dif_y = mouse.Y - m_previousLocation.Y - m_offset.Y;
                    Height = m_previousSize.Height + dif_y;
                }
            }
            else
            {
                // Hover only: the cursor is reset first and then switched to a resize arrow when
                // over an edge zone. Child controls and a form with Resizeable off keep the
                // default cursor.
                Cursor = Cursors.Default;
                if (((Control)sender == this) && m_resizeable)
                {
                    m_resize_x = e.X < 8;
                    m_resize_y = e.Y < 8;
                    m_resize_h = e.Y > (Height - 8);
                    m_resize_w = e.X > (Width - 8);

                    // Corners are tested before single edges, so a point in two zones shows the
                    // diagonal arrow.
                    if ((m_resize_w && m_resize_h) || (m_resize_x && m_resize_y))
                    {
                        Cursor = Cursors.SizeNWSE;
                    }
                    else if ((m_resize_x && m_resize_h) || (m_resize_y && m_resize_w))
                    {
                        Cursor = Cursors.SizeNESW;
                    }
                    else if (m_resize_w || m_resize_x)
                    {
                        Cursor = Cursors.SizeWE;
                    }
                    else if (m_resize_y || m_resize_h)
                    {
                        Cursor = Cursors.SizeNS;
                    }
                }
            }
        }


        protected void Window_MouseUp(object sender, MouseEventArgs e)
        {
            // A press starts only one of dragging or resizing, but both flags are cleared here,
            // and both end events are raised whichever operation ran.
            m_dragging = false;
            m_resizing = false;
            // Update handles pending paints now and Invalidate queues a full repaint, so the
            // border is redrawn at the final size.
            this.Update();
            this.Invalidate();
            raise_ResizeEnd(this, new EventArgs());
            raise_MoveEnd(this, e);
        }


        protected void CloseButton_Click(object sender, EventArgs e)
        {
            // Forwards the button as sender; closing or hiding the form is left to
            // CloseButtonClicked handlers.
            raise_CloseButtonClicked(sender, e);
        }

        #endregion // Eventhandlers


        #region Cleanup

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The pen is only disposed on an explicit Dispose. The finally block makes
                    // base.Dispose run even if releasing the pen throws.
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
        private void ReleaseResources()
        {
            m_borderPen.Dispose();
        }

        #endregion // Cleanup
    }
}
