// Stand-in for the Tablet PC SDK's Microsoft.Ink.dll (namespace Microsoft.StylusInput), which can't
// be had here: the mouse on the attached control stands in for the pen. The left button is the pen
// tip, the right button the barrel button.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Ink;
using Microsoft.StylusInput.PluginData;

namespace Microsoft.StylusInput
{
	public enum DataInterestMask { }

	/// <summary>
	/// Called on the stylus's thread as each packet comes in, before the async plugins.
	/// </summary>
	public interface IStylusSyncPlugin
	{
		void StylusDown(RealTimeStylus sender, StylusDownData data);
		void Packets(RealTimeStylus sender, PacketsData data);
		void StylusUp(RealTimeStylus sender, StylusUpData data);
		void InAirPackets(RealTimeStylus sender, InAirPacketsData data);
	}

	public interface IStylusAsyncPlugin
	{
		DataInterestMask DataInterest { get; }
		void RealTimeStylusEnabled(RealTimeStylus sender, RealTimeStylusEnabledData data);
		void RealTimeStylusDisabled(RealTimeStylus sender, RealTimeStylusDisabledData data);
		void StylusInRange(RealTimeStylus sender, StylusInRangeData data);
		void StylusOutOfRange(RealTimeStylus sender, StylusOutOfRangeData data);
		void StylusDown(RealTimeStylus sender, StylusDownData data);
		void Packets(RealTimeStylus sender, PacketsData data);
		void StylusUp(RealTimeStylus sender, StylusUpData data);
		void InAirPackets(RealTimeStylus sender, InAirPacketsData data);
		void StylusButtonDown(RealTimeStylus sender, StylusButtonDownData data);
		void StylusButtonUp(RealTimeStylus sender, StylusButtonUpData data);
		void SystemGesture(RealTimeStylus sender, SystemGestureData data);
		void CustomStylusDataAdded(RealTimeStylus sender, CustomStylusData data);
		void TabletAdded(RealTimeStylus sender, TabletAddedData data);
		void TabletRemoved(RealTimeStylus sender, TabletRemovedData data);
		void Error(RealTimeStylus sender, ErrorData data);
	}

	public sealed class StylusButtons
	{
		static readonly string[] fNames = { "Tip Switch", "Barrel Switch" };

		public string GetName(int index)
		{
			return fNames[index];
		}
	}

	public sealed class Stylus
	{
		/// <summary>
		/// Always 1 in this stub; the SDK gives the id of the tablet context the stylus is on.
		/// </summary>
		public int TabletContextId { get { return 1; } }

		public StylusButtons Buttons { get; } = new StylusButtons();
	}

	public sealed class RealTimeStylus : IDisposable
	{
		const int MousePressure = 512;
		const int BarrelButton = 1;

		readonly Control fControl;
		readonly bool fUseMouseForInput;
		readonly Stylus fStylus = new Stylus();
		Guid[] fPacketDescription = { PacketProperty.X, PacketProperty.Y, PacketProperty.NormalPressure };
		bool fEnabled;
		bool fTipDown;

		public RealTimeStylus(Control attachedControl) : this(attachedControl, false)
		{ }

		/// <summary>
		/// Without useMouseForInput only a tablet gives input, and there is none here.
		/// </summary>
		public RealTimeStylus(Control attachedControl, bool useMouseForInput)
		{
			fControl = attachedControl;
			fUseMouseForInput = useMouseForInput;
			fControl.MouseDown += Control_MouseDown;
			fControl.MouseMove += Control_MouseMove;
			fControl.MouseUp += Control_MouseUp;
		}

		public RealTimeStylus(Control attachedControl, Tablet tablet) : this(attachedControl, false)
		{ }

		public RealTimeStylus(IntPtr handle) : this(Control.FromHandle(handle))
		{ }

		public RealTimeStylus(IntPtr handle, bool useMouseForInput) : this(Control.FromHandle(handle), useMouseForInput)
		{ }

		public RealTimeStylus(IntPtr handle, Tablet tablet) : this(Control.FromHandle(handle), tablet)
		{ }

		public List<IStylusSyncPlugin> SyncPluginCollection { get; } = new List<IStylusSyncPlugin>();

		public List<IStylusAsyncPlugin> AsyncPluginCollection { get; } = new List<IStylusAsyncPlugin>();

		/// <summary>
		/// The part of the control's client area, in pixels, that takes input; empty for all of it.
		/// </summary>
		public Rectangle WindowInputRectangle { get; set; }

		public bool Enabled
		{
			get { return fEnabled; }
			set
			{
				if (value == fEnabled)
					return;
				fEnabled = value;
				if (value)
					Send(null, p => p.RealTimeStylusEnabled(this, new RealTimeStylusEnabledData()));
				else
					Send(null, p => p.RealTimeStylusDisabled(this, new RealTimeStylusDisabledData()));
			}
		}

		public void SetDesiredPacketDescription(Guid[] packetDescription)
		{
			fPacketDescription = packetDescription;
		}

		public Guid[] GetDesiredPacketDescription()
		{
			return fPacketDescription;
		}

		/// <summary>
		/// The tabletContextId is ignored and the layout is always the desired packet description,
		/// unlike the SDK, which gives the layout of that tablet context.
		/// </summary>
		public TabletPropertyDescriptionCollection GetTabletPropertyDescriptionCollection(int tabletContextId)
		{
			return new TabletPropertyDescriptionCollection(fPacketDescription);
		}

		public void Dispose()
		{
			fControl.MouseDown -= Control_MouseDown;
			fControl.MouseMove -= Control_MouseMove;
			fControl.MouseUp -= Control_MouseUp;
		}

		bool TakesInput(MouseEventArgs e)
		{
			return fEnabled && fUseMouseForInput && (WindowInputRectangle.IsEmpty || WindowInputRectangle.Contains(e.Location));
		}

		/// <summary>
		/// One packet of the mouse position in ink space, laid out as the desired description.
		/// </summary>
		int[] Packet(MouseEventArgs e)
		{
			int[] packet = new int[fPacketDescription.Length];
			using (Graphics graphics = fControl.CreateGraphics())
			{
				for (int i = 0; i < packet.Length; i++)
				{
					if (fPacketDescription[i] == PacketProperty.X)
						packet[i] = (int)Math.Round(e.X * 2540 / graphics.DpiX);
					else if (fPacketDescription[i] == PacketProperty.Y)
						packet[i] = (int)Math.Round(e.Y * 2540 / graphics.DpiY);
					else if (fPacketDescription[i] == PacketProperty.NormalPressure)
						packet[i] = MousePressure;
				}
			}
			return packet;
		}

		/// <summary>
		/// Calls the sync plugins and then the async ones, synchronously on the thread raising the
		/// mouse event. The SDK runs sync plugins on its pen thread, queues async calls to the UI
		/// thread, and skips notifications that an async plugin's DataInterest mask leaves out;
		/// here the mask has no values and is never read.
		/// </summary>
		void Send(Action<IStylusSyncPlugin> sync, Action<IStylusAsyncPlugin> async)
		{
			if (sync != null)
				Array.ForEach(SyncPluginCollection.ToArray(), sync);
			Array.ForEach(AsyncPluginCollection.ToArray(), async);
		}

		void Control_MouseDown(object sender, MouseEventArgs e)
		{
			if (!TakesInput(e))
				return;
			if (e.Button == MouseButtons.Right)
			{
				StylusButtonDownData data = new StylusButtonDownData(fStylus, BarrelButton);
				Send(null, p => p.StylusButtonDown(this, data));
			}
			else if (e.Button == MouseButtons.Left)
			{
				fTipDown = true;
				StylusDownData data = new StylusDownData(fStylus, fPacketDescription.Length, Packet(e));
				Send(p => p.StylusDown(this, data), p => p.StylusDown(this, data));
			}
		}

		void Control_MouseMove(object sender, MouseEventArgs e)
		{
			if (!TakesInput(e))
				return;
			if (fTipDown)
			{
				PacketsData data = new PacketsData(fStylus, fPacketDescription.Length, Packet(e));
				Send(p => p.Packets(this, data), p => p.Packets(this, data));
			}
			else
			{
				InAirPacketsData data = new InAirPacketsData(fStylus, fPacketDescription.Length, Packet(e));
				Send(p => p.InAirPackets(this, data), p => p.InAirPackets(this, data));
			}
		}

		void Control_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && TakesInput(e))
			{
				StylusButtonUpData data = new StylusButtonUpData(fStylus, BarrelButton);
				Send(null, p => p.StylusButtonUp(this, data));
			}
			else if (e.Button == MouseButtons.Left && fTipDown && fEnabled)
			{
				fTipDown = false;
				StylusUpData data = new StylusUpData(fStylus, fPacketDescription.Length, Packet(e));
				Send(p => p.StylusUp(this, data), p => p.StylusUp(this, data));
			}
		}
	}
}
