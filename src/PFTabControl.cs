/*
 * Draws a horizontal colour bar that reflects one control-system variable, which is registered
 * with a component manager through InitializeControl. Value and validity updates arrive through
 * OnUpdate. They are moved to the UI thread and handed to DoOnUpdate, which picks a colour pair
 * from the low four bits of the value (or of FixColor) and requests a repaint. OnPaint then calls
 * DrawBar, which paints the gradient fill, an optional border and up to four vertical marker lines
 * set through SetBarPos. VariableName and AccessType must be set before InitializeControl, because
 * only that call reads them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;
using SDKTYPELIBLib;
using CWGenericSDKModule;
using System.Drawing.Drawing2D;


namespace SELBERO.PF.BaseUi.UI.Controls
{
    /// <summary>
    /// Coloured state bar built on a TabControl. It follows one control-system variable, shows its
    /// state as a gradient and, with UseValidity set, turns grey while the value is invalid.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PFTabControl : System.Windows.Forms.TabControl,  IBaseVariableManager, IXPObserverCallback, IBaseVariable
    {
        #region Private Methods

        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// Sets a SystemColors.Control background and a control name; the constructor replaces the
        /// background with Color.Transparent right after this call.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "CtrlLED1";

        }

        #region Implementations
        public PFTabControl() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Set true transparency
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Opaque stops WinForms from painting a background first, so everything visible in the
            // control comes from DrawBar.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.UserPaint, true);
            // Double buffering renders each paint off-screen before showing it, so the repaint
            // after every accepted update does not flicker.
            SetStyle(ControlStyles.DoubleBuffer, true);
            BackColor = Color.Transparent;
        
        }
        

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Outer and centre colours of the gradient DrawBar paints. DoOnUpdate replaces them on
        /// each accepted update, and these grey defaults show until the first one arrives.
        /// </summary>
        private Color m_Color = Color.FromArgb(200, 200, 200);
        private Color m_CenterColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// Copies of the last colour pair chosen by DoOnUpdate, refreshed together with m_Color and
        /// m_CenterColor.
        /// </summary>
        private Color m_CurrentColor = Color.FromArgb(200, 200, 200);
        private Color m_CurrentCenterColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// True while the bar shows a grey state, either because the selector's low nibble is 0 or
        /// because the value is invalid. Together with m_GrayTransparent it makes DrawBar skip the
        /// fill.
        /// </summary>
        private bool m_ColorGray = true;
        private string m_SDKVariable = "";
        /// <summary>
        /// X positions of up to four vertical marker lines; an entry of 0 or less draws nothing.
        /// </summary>
        private int[] m_BarPos = new int[4];
        private IXPComponentManager m_ComponentManager = null;
        private IBaseDisplayManager m_DisplayManager = null;
        /// <summary>
        /// Last value received. A new value is compared against it, so a repeated value causes no
        /// repaint, and it is reused when only the validity changes.
        /// </summary>
        private int m_Value = 0;
        /// <summary>
        /// Id from SDKComponentObserverDesc. It serves both as the key under which the observer is
        /// added and as the id passed to that observer.
        /// </summary>
        private int m_SDKVariableId = 0;
        private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.enSDKREGISTER_G_ACCESS;
        /// <summary>
        /// Starts true, so the bar is coloured by its value until a VALID update reports otherwise.
        /// </summary>
        private bool m_Valid = true;
        private bool m_DrawBorder = true;
        private bool m_UseValidity = true;
        private bool m_GrayTransparent = false;
        /// <summary>
        /// When non-zero, replaces the value as the colour selector for every non-zero value; a
        /// value of 0 still selects grey.
        /// </summary>
        private int m_FixColor = 0;

       

        /// <summary>
        /// Paints in three layers: fill, optional border, then marker lines, so the border and
        /// markers stay on top of the gradient.
        /// </summary>
        private void DrawBar(Graphics graphic)
        {
            // One pixel less than the size keeps the right and bottom border edges inside the
            // client area; for example, a 100x20 control gets a rectangle from (0,0) to (99,19).
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            // The fill is skipped only when the state is grey and GrayTransparent is set. That
            // area is left to the parent, which DoOnUpdate invalidates for this case.
            if ((!m_ColorGray) || (!m_GrayTransparent))
            {
                if (Enabled)
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(rect);
                    // Angle 0 runs the gradient horizontally, starting from m_CenterColor at the
                    // left and moving towards m_Color. SetSigmaBellShape then shapes the blend
                    // along a bell curve instead of a straight ramp.
                    LinearGradientBrush brush = new LinearGradientBrush(rect, m_CenterColor, m_Color, 0f);
                    brush.SetSigmaBellShape(1, 1f);
                    graphic.FillPath(brush, path);
                    brush.Dispose();
                    path.Dispose();
                }
                else
                {
                    // A disabled bar is filled with plain BackColor instead of the state colours.
                    Brush brush = new SolidBrush(BackColor);
                    graphic.FillRectangle(brush, rect);
                    brush.Dispose();
                }
            }
            Pen pen = new Pen(Color.Black);
            if (m_DrawBorder)
            {
                graphic.DrawRectangle(pen, rect);
            }
            // Each marker spans the full height at its stored x and uses the same black pen as the
            // border.
            for (int i = 0; i < m_BarPos.Length; i++)
            {
                if (m_BarPos[i] > 0)
                {
                    graphic.DrawLine(pen, new PointF(m_BarPos[i], 0f), new PointF(m_BarPos[i], Height));
                }
            }
            pen.Dispose();
        }

        /// <summary>
        /// Adding the extended style at window creation makes Windows paint the windows beneath
        /// this one first.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Add WS_EX_TRANSPARENT extended style
                var cp = base.CreateParams;
                
                cp.ExStyle |= 0x00000020;
                return cp;
            }
        }

        /// <summary>
        /// Drawing before base.OnPaint lets Paint event handlers draw on top of the bar.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBar(e.Graphics);

            base.OnPaint(e);
        }
        #endregion


        #region IBaseVariableManager Members
        void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
        {
        }
        /// <summary>
        /// Registers one observer for the configured variable the first time it is called; later
        /// calls keep the first managers and register nothing. If VariableName is empty, the
        /// managers are still stored, but no updates will ever arrive.
        /// </summary>
        void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager)
        {
            if (m_ComponentManager == null)
            {
                m_ComponentManager = componentmanager;
                m_DisplayManager = displaymanager;
                if (m_SDKVariable != "")
                {
                    m_SDKVariableId = SDKComponentObserverDesc.GetNextId();

                    // The observer is asked for the VALUE and VALID attributes and reports them
                    // through this control's OnUpdate. That is why DoOnUpdate handles only those
                    // two.
                    componentmanager.AddComponent(Convert.ToString(m_SDKVariableId), new CWGenericSDKModule.CWSingleObserver(m_SDKAccessType, m_SDKVariable, this, m_SDKVariableId,
                        enumSDKStdAttributeObserver.enSTDSDK_A_VALUE, enumSDKStdAttributeObserver.enSTDSDK_A_VALID));
                }
            }
        }


        void IBaseVariableManager.Lock()
        {
        }

        void IBaseVariableManager.Unlock()
        {
        }
        #endregion

        /// <summary>
        /// Signature that BeginInvoke needs to queue DoOnUpdate on the UI thread.
        /// </summary>
        private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);

        /// <summary>
        /// Runs on the UI thread. Derives a colour selector from the update, maps its low four bits
        /// to a colour pair and repaints. VALUE updates equal to the stored value are ignored,
        /// while VALID updates always repaint.
        /// </summary>
        private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            bool fInvalidate = false;
            int iValue = 0;

            switch (enObserver)
            {
                case enumSDKStdAttributeObserver.enSTDSDK_A_VALUE:
                    // Convert.ToInt32 throws for values it cannot convert, such as non-numeric
                    // strings.
                    if (m_Value != Convert.ToInt32(newValue))
                    {
                        m_Value = Convert.ToInt32(newValue);
                        // Example: with FixColor 3 and a value of 7, the selector is 3 (blue);
                        // with a value of 0, it is 0 (grey).
                        if ((m_FixColor != 0) && (m_Value != 0))
                        {
                            iValue = m_FixColor;
                        }
                        else
                        {
                            iValue = m_Value;
                        }
                        fInvalidate = true;
                    }
                    break;
                case enumSDKStdAttributeObserver.enSTDSDK_A_VALID:
                    // The cast expects a boxed bool and throws for any other type. The selector is
                    // rebuilt from the stored value because a validity update carries none.
                    m_Valid = (bool)newValue;
                    iValue = ((m_FixColor != 0) && (m_Value != 0)) ? m_FixColor : m_Value;
                    fInvalidate = true;
                    break;
            }
            if (fInvalidate)
            {
                // With UseValidity off, validity is ignored and the selector alone decides the
                // colour.
                if (m_Valid || !m_UseValidity)
                {
                    m_ColorGray = false;
                    // Only the low four bits count. For example, 18 (0x12) gives 2 and shows
                    // green, 16 gives 0 and shows grey, and anything from 5 to 15 falls to the red
                    // default.
                    switch (iValue & 0xf)
                    {
                        case 0: // Gray / Unknown
                            m_Color = System.Drawing.Color.FromArgb(220, 220, 220);
                            m_CenterColor = System.Drawing.Color.FromArgb(160, 160, 160);
                            m_ColorGray = true;
                            break;
                        case 1: // Yellow
                            m_Color = System.Drawing.Color.FromArgb(230, 230, 0);
                            m_CenterColor = System.Drawing.Color.FromArgb(175, 175, 0);
                            break;
                        case 2: // Green
                            m_Color = System.Drawing.Color.FromArgb(0, 255, 0);
                            m_CenterColor = System.Drawing.Color.FromArgb(0, 175, 0);
                            break;
                        case 3: // Blue
                            m_Color = System.Drawing.Color.FromArgb(80, 80, 255);
                            m_CenterColor = System.Drawing.Color.FromArgb(20, 20, 200);
                            break;
                        case 4: //Weiss
                            m_Color = System.Drawing.Color.FromArgb(255, 255, 255);
                            m_CenterColor = System.Drawing.Color.FromArgb(200, 200, 200);
                            break;
                        default: // Rot / Error
                            m_Color = System.Drawing.Color.FromArgb(255, 0, 0);
                            m_CenterColor = System.Drawing.Color.FromArgb(140, 0, 0);
                            break;
                    }
                }
                else
                {
                    // gray = invalid
                    m_Color = System.Drawing.Color.FromArgb(200, 200, 200);
                    m_CenterColor = System.Drawing.Color.FromArgb(160, 160, 160);
                    m_ColorGray = true;
                }
                // Because DrawBar skips the fill in this state, the parent must repaint the area
                // behind the bar, including its child controls, or stale pixels would remain.
                if ((m_ColorGray) && (m_GrayTransparent))
                {
                    if (Parent != null)
                    {
                        Parent.Invalidate(Bounds, true);
                    }
                }
                m_CurrentColor = m_Color;
                m_CurrentCenterColor = m_CenterColor;
                Invalidate();
            }
        }

        /// <summary>
        /// May be called from a thread other than the UI thread. BeginInvoke queues the update and
        /// returns without waiting, and updates that arrive after disposal are dropped.
        /// </summary>
        void CWGenericSDKModule.IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new DoOnUpdateDelegate(DoOnUpdate), iVariable, enObserver, newValue);
                }
                else
                {
                    DoOnUpdate(iVariable, enObserver, newValue);
                }
            }
        }


        #region IBaseVariable Members

        /// <summary>
        /// Always reports true; the setter discards its value.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        bool IBaseVariable.UseHandling
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        [System.ComponentModel.DefaultValue(enumHandling.Combined)]
        enumHandling IBaseVariable.Handling      // Vorerst noch Dummy, für DIA
        {
            get
            {
                return enumHandling.Combined;
            }
            set
            {
            }
        }
        /// <summary>
        /// Added handlers are discarded, so subscribing has no effect.
        /// </summary>
        event DelegateOnChanged IBaseVariable.OnChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// From here to SetValue, all members except VariableName, AccessType and UseValidity
        /// return constants and ignore assigned values.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowToBeWrittenState
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        [System.ComponentModel.DefaultValue(enumWriteValueMode.WriteValueModeSingle)]
        public enumWriteValueMode WriteValueMode
        {
            get
            {
                return enumWriteValueMode.WriteValueModeSingle;
            }
            set
            {
            }
        }

        public bool ValidateVariable()
        {
            return false;
        }


        /// <summary>
        /// Only InitializeControl reads this, so it must be set before that call; a later change
        /// registers nothing.
        /// </summary>
        public string VariableName
        {
            get
            {
                return m_SDKVariable;
            }
            set
            {
                m_SDKVariable = value;
            }
        }

        public enumSDKAccessType AccessType
        {
            get
            {
                return m_SDKAccessType;
            }
            set
            {
                m_SDKAccessType = value;
            }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get
            {
                return enumSDKLabelUsage.Label;
            }
            set
            {
            }
        }

        public bool AutoWrite
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public bool WriteValue()
        {
            return true;
        }

        /// <summary>
        /// When true, an invalid value greys the bar whatever its state. It is read on each update,
        /// so a change shows at the next one.
        /// </summary>
        public bool UseValidity
        {
            get
            {
                return m_UseValidity;
            }
            set
            {
                m_UseValidity = value;
            }
        }

        // Interfaceimplementierungen
        public bool DiscardUnsavedChanges()
        {
            return false;
        }
        public bool GetValue(ref object value)
        {
            return false;
        }
        public bool SetValue(object value)
        {
            return false;
        }

        #endregion

        // --- Custom
        public void SetBarPos(int index, int value)
        {
            // Indexes outside 0 to 3 are ignored without error. A valid index stores the x
            // position and repaints, and passing 0 removes that marker.
            if ((index >= 0) && (index < m_BarPos.Length))
            {
                m_BarPos[index] = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Only DoOnUpdate reads this, so a new value shows at the next value or validity update.
        /// </summary>
        public int FixColor
        {
            get
            {
                return m_FixColor;
            }
            set
            {
                m_FixColor = value;
                
            }
        }
        /// <summary>
        /// Read by DrawBar and DoOnUpdate; setting it does not repaint by itself.
        /// </summary>
        public bool GrayTransparent
        {
            get
            {
                return m_GrayTransparent;
            }
            set
            {
                m_GrayTransparent = value;
            }
        }

        /// <summary>
        /// Read on each paint; setting it does not trigger a repaint.
        /// </summary>
        public bool DrawBorder
        {
            get
            {
                return m_DrawBorder;
            }
            set
            {
                m_DrawBorder = value;
            }
        }
    }
}
