// Stand-in for the Tablet PC SDK's Microsoft.Ink.dll (namespace Microsoft.StylusInput.PluginData),
// which can't be had here: the data that RealTimeStylus hands its plugins.
using System.Collections.ObjectModel;
using Microsoft.StylusInput;

namespace Microsoft.StylusInput.PluginData
{
	/// <summary>
	/// Packets laid out as the stylus's desired packet description, PacketPropertyCount ints each.
	/// </summary>
	public abstract class StylusDataBase
	{
		readonly int[] fData;

		protected StylusDataBase(Stylus stylus, int packetPropertyCount, int[] data)
		{
			Stylus = stylus;
			PacketPropertyCount = packetPropertyCount;
			fData = data;
		}

		public Stylus Stylus { get; private set; }

		public int PacketPropertyCount { get; private set; }

		public int[] GetData()
		{
			return fData;
		}
	}

	public sealed class StylusDownData : StylusDataBase
	{
		public StylusDownData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data)
		{ }
	}

	public sealed class PacketsData : StylusDataBase
	{
		public PacketsData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data)
		{ }
	}

	public sealed class StylusUpData : StylusDataBase
	{
		public StylusUpData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data)
		{ }
	}

	public sealed class InAirPacketsData : StylusDataBase
	{
		public InAirPacketsData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data)
		{ }
	}

	public abstract class StylusButtonData
	{
		protected StylusButtonData(Stylus stylus, int buttonIndex)
		{
			Stylus = stylus;
			ButtonIndex = buttonIndex;
		}

		public Stylus Stylus { get; private set; }

		public int ButtonIndex { get; private set; }
	}

	public sealed class StylusButtonDownData : StylusButtonData
	{
		public StylusButtonDownData(Stylus stylus, int buttonIndex) : base(stylus, buttonIndex)
		{ }
	}

	public sealed class StylusButtonUpData : StylusButtonData
	{
		public StylusButtonUpData(Stylus stylus, int buttonIndex) : base(stylus, buttonIndex)
		{ }
	}

	public sealed class RealTimeStylusEnabledData
	{ }

	public sealed class RealTimeStylusDisabledData
	{ }

	public sealed class CustomStylusData
	{
		public object Data { get; set; }
	}

	public sealed class GestureAlternate
	{
		public int StrokeCount { get; set; }
	}

	public sealed class GestureRecognitionData : Collection<GestureAlternate>
	{ }

	/// <summary>
	/// Empty in this stub, while the SDK's TabletAddedData carries the tablet that was added; the
	/// stub's RealTimeStylus never sends it.
	/// </summary>
	public sealed class TabletAddedData
	{ }

	public sealed class TabletRemovedData
	{ }

	public sealed class StylusInRangeData
	{ }

	public sealed class StylusOutOfRangeData
	{ }

	public sealed class SystemGestureData
	{ }

	/// <summary>
	/// Empty in this stub, while the SDK's ErrorData carries the exception a plugin threw and the
	/// plugin that threw it.
	/// </summary>
	public sealed class ErrorData
	{ }
}
