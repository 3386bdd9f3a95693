/*
 * Base class for game screens. Each callback it declares is a virtual no-op for derived screens to
 * override: device creation, reset and loss, per-frame move and render, mouse click and move, raw
 * window messages, and Dispose. The Inited and Created flags are read-only from outside and
 * protected inside; nothing here sets them, so they stay false unless a derived class does.
 */
using System;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;

using Microsoft.Samples.DirectX.UtilityToolkit;

using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.MSRA.MS2.LLK.Logic;

// 游戏界面基类
namespace Microsoft.MSRA.MS2.LLK.UI
{
    public class GameWindow : IDisposable
    {
        protected bool m_Inited;
        protected bool m_Created;

        public virtual void InitApplication(Framework frameWork)
        {

        }

        public bool Inited
        {
            get
            {
                return m_Inited;
            }
        }

        public bool Created
        {
            get
            {
                return m_Created;
            }
        }

        public virtual void OnCreateDevice(Microsoft.DirectX.Direct3D.Device device)
        {
        
        }

        public virtual void OnFrameRender(Microsoft.DirectX.Direct3D.Device device, float elapsedTime)
        {

        }

        public virtual void OnFrameMove(Microsoft.DirectX.Direct3D.Device device, float elapsedTime)
        {

        }

        public virtual void OnResetDevice(Microsoft.DirectX.Direct3D.Device device)
        {
        
        }

        public virtual void OnLostDevice()
        {

        }

        public virtual void OnMouseClick(System.Drawing.Point point)
        {
        
        }

        public virtual void OnMouseMove(System.Drawing.Point point)
        {

        }

        /// <summary>
        /// The base implementation returns false for every message and takes no action on any of
        /// them.
        /// </summary>
        public virtual bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            return false;
        }

        public virtual void Dispose()
        { 
        
        }
    }
}
