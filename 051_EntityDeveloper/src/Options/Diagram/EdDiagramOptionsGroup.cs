/*
 * Holds the diagram editor's settings in four parts (view, page, print and document options) and
 * presents them as one group with a single Changed event. Each property setter moves the group's
 * handler from the old part to the new one, so edits inside any part are forwarded through the
 * group, tagged with that part's identifier. The group is saved either to a registry key value by
 * value, or to XML as a whole through a cached XmlSerializer wrapped in its own element. CopyTo
 * and Clone give deep copies by cloning each part, and the constructor fills every part with
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using Devart.Diagram;
using Devart.Shell;
using Microsoft.Win32;

namespace EntityDeveloper.Options.Diagram
{
	/// <summary>
	/// Every part is reached through its property, so replacing a part always rewires the change
	/// handlers and reports the replacement.
	/// </summary>
	public class EdDiagramOptionsGroup : IOptionGroup, ICloneable
	{
		// Constructor

		public EdDiagramOptionsGroup()
		{
			// SetDefaults assigns all four parts through their setters, so each part is hooked
			// before the constructor returns; Changed has no subscribers yet, so the notices
			// raised here reach no one.
			SetDefaults();
		}

		// Options

		private Devart.Diagram.ViewOptions viewOptions;

		public Devart.Diagram.ViewOptions ViewOptions
		{
			get { return this.viewOptions; }
			// Order matters. The old part is unhooked first so its later edits stop reaching this
			// group. The notice is raised once the field holds the new part, so listeners read the
			// new values. The new part is hooked last. Assigning the same instance does nothing.
			set
			{
				if(this.viewOptions != value)
				{
					if(this.viewOptions != null)
						this.viewOptions.Changed -= DiagramOptionsChanged;
					this.viewOptions = value;
					OnChanged(new OptionsChangeEventArgs(DiagramOptionsGroup.ViewOptionsGroup));
					if(this.viewOptions != null)
						this.viewOptions.Changed += DiagramOptionsChanged;
				}
			}
		}

		private Devart.Diagram.PageOptions pageOptions;

		public Devart.Diagram.PageOptions PageOptions
		{
			get { return this.pageOptions; }
			// Same pattern as ViewOptions, reporting PageOptionsGroup as the changed part.
			set
			{
				if(this.pageOptions != value)
				{
					if(this.pageOptions != null)
						this.pageOptions.Changed -= DiagramOptionsChanged;
					this.pageOptions = value;
					OnChanged(new OptionsChangeEventArgs(DiagramOptionsGroup.PageOptionsGroup));
					if(this.pageOptions != null)
						this.pageOptions.Changed += DiagramOptionsChanged;
				}
			}
		}

		/// <summary>
		/// Replaces the page part with a fresh default, then starts the header and footer margins
		/// equal to that default's top and bottom margin heights.
		/// </summary>
		internal void ResetPageOptions()
		{
			PageOptions = new Devart.Diagram.PageOptions();
			PageOptions.HeaderMargin = PageOptions.TopLeftMargins.Height;
			PageOptions.FooterMargin = PageOptions.BottomRightMargins.Height;
		}

		private Devart.Diagram.PrintOptions printOptions;

		public Devart.Diagram.PrintOptions PrintOptions
		{
			get { return this.printOptions; }
			// Same pattern as ViewOptions, reporting PrintOptionsGroup as the changed part.
			set
			{
				if(this.printOptions != value)
				{
					if(this.printOptions != null)
						this.printOptions.Changed -= DiagramOptionsChanged;
					this.printOptions = value;
					OnChanged(new OptionsChangeEventArgs(DiagramOptionsGroup.PrintOptionsGroup));
					if(this.printOptions != null)
						this.printOptions.Changed += DiagramOptionsChanged;
				}
			}
		}

		internal void ResetPrintOptions()
		{
			PrintOptions = new Devart.Diagram.PrintOptions();
		}

		private EdDiagramOptions documentOptions;

		public EdDiagramOptions DocumentOptions
		{
			get { return this.documentOptions; }
			// This part raises PropertyChanged rather than a Changed event, so
			// DocumentOptionsChanged maps every property edit to the documentOptionsGroup
			// identifier.
			set
			{
				if(this.documentOptions != value)
				{
					if(this.documentOptions != null)
						this.documentOptions.PropertyChanged -= DocumentOptionsChanged;
					this.documentOptions = value;
					OnChanged(new OptionsChangeEventArgs(DiagramOptionsGroup.documentOptionsGroup));
					if(this.documentOptions != null)
						this.documentOptions.PropertyChanged += DocumentOptionsChanged;
				}
			}
		}

		/// <summary>
		/// Resets only the notation settings by copying them into the existing DocumentOptions
		/// instance, so its PropertyChanged handler stays attached. Under the Metro theme the
		/// default skin becomes Simple, matching SetDefaults. DocumentOptions must not be null
		/// here.
		/// </summary>
		public void ResetNotationOptions()
		{
			EdDiagramOptions defaultDiagramOptions = new EdDiagramOptions();
			if (Devart.Controls.ThemedImages.UseMetro)
				defaultDiagramOptions.SkinType = SkinType.Simple;
			DocumentOptions.AssignNotationOptions(defaultDiagramOptions);
		}

		public void ResetDiagramOptions()
		{
			EdDiagramOptions defaultDiagramOptions = new EdDiagramOptions();
			DocumentOptions.AssignDiagramOptions(defaultDiagramOptions);
			// Going through the property raises a view change notice and moves the Changed handler
			// to the new ViewOptions.
			// DocumentOptions is reset in place through AssignDiagramOptions, which keeps its
			// handler.
			ViewOptions = new Devart.Diagram.ViewOptions();
		}

		// Events

		internal event OptionsChangeEventHandler Changed;

		/// <summary>
		/// The null check makes notices raised before anyone subscribes, as during construction, do
		/// nothing.
		/// </summary>
		private void OnChanged(OptionsChangeEventArgs eventArgs)
		{
			if(Changed != null)
				Changed(this, eventArgs);
		}

		private void DocumentOptionsChanged(object sender, PropertyChangedEventArgs e)
		{
			OnChanged(new OptionsChangeEventArgs(DiagramOptionsGroup.documentOptionsGroup));
		}

		/// <summary>
		/// Passes the part's own event args on unchanged, so the group identifier chosen by the
		/// part reaches the group's listeners.
		/// </summary>
		private void DiagramOptionsChanged(object sender, OptionsChangeEventArgs eventArgs)
		{
			OnChanged(eventArgs);
		}

		//
		// Registry & XML & Defaults
		//

		private static TypeConverter ColorTypeConverter
		{
			// The converter is created on first use and then reused by every Load and Save.
			get
			{
				if(colorTypeConverter == null)
					colorTypeConverter = TypeDescriptor.GetConverter(typeof(Color));
				return colorTypeConverter;
			}
		}

		private static TypeConverter colorTypeConverter = null;

		// Serialization

		private static Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

		/// <summary>
		/// Serializers are cached per runtime type, so a derived group gets its own serializer
		/// built for that type. The four part types are passed as extra types so the serializer
		/// knows them. The first call for a type builds the serializer and later calls reuse it.
		/// </summary>
		private static XmlSerializer GetSerializer(EdDiagramOptionsGroup options)
		{
			Type type = options.GetType();
			XmlSerializer serializer = null;
			serializers.TryGetValue(type, out serializer);
			if (serializer == null)
			{
				serializer = new XmlSerializer(type, new Type[] { typeof(Devart.Diagram.ViewOptions), typeof(Devart.Diagram.PageOptions), typeof(Devart.Diagram.PrintOptions), typeof(EdDiagramOptions) });
				serializers[type] = serializer;
			}
			return serializer;
		}

		/// <summary>
		/// Name of the wrapper element around the serialized group; both XML Load and Save depend
		/// on it.
		/// </summary>
		private const string xmlTagName = "EdDiagramOptionsGroup";

		/// <summary>
		/// Print and page parts are reset first, then the document and view parts. Under the Metro
		/// theme the skin becomes Simple and shadows are turned off on the view part just created.
		/// </summary>
		public virtual void SetDefaults()
		{
			ResetPrintOptions();
			ResetPageOptions();
			DocumentOptions = new EdDiagramOptions();
			// Same as in ResetDiagramOptions: the property is set, so the new ViewOptions
			// gets the Changed handler and its edits raise a notice from this group.
			ViewOptions = new Devart.Diagram.ViewOptions();

			if (Devart.Controls.ThemedImages.UseMetro)
			{
				DocumentOptions.SkinType = SkinType.Simple;
				this.viewOptions.EnableShadows = false;
			}
		}

		/// <summary>
		/// Reads each value by the key's full name through the static Registry.GetValue, passing
		/// the current setting as the default, so a missing value leaves that setting unchanged.
		/// Values that Save stores as text (bools, floats, margins, enum names) come back as
		/// strings and are parsed; ints stored as DWORDs come back as int and are cast. Example:
		/// IsLandscape saved as true reads as the string "True", and bool.Parse gives true.
		/// </summary>
		public virtual void Load(Microsoft.Win32.RegistryKey key)
		{
			// Options

			ViewOptions.EnableGridSnap = bool.Parse(Registry.GetValue(key.Name, "EnableGridSnap", ViewOptions.EnableGridSnap).ToString());
			ViewOptions.EnableShadows = bool.Parse(Registry.GetValue(key.Name, "EnableShadows", ViewOptions.EnableShadows).ToString());
			PointD shadowOffset = PointD.Empty;
			// The shadow offset is kept as two whole numbers, because the (int) cast drops
			// fractions on both save and load.
			shadowOffset.X = new Dimension((int)Registry.GetValue(key.Name, "ShadowOffsetX", (int)ViewOptions.ShadowOffset.XValue));
			shadowOffset.Y = new Dimension((int)Registry.GetValue(key.Name, "ShadowOffsetY", (int)ViewOptions.ShadowOffset.YValue));
			ViewOptions.ShadowOffset = shadowOffset;
			ViewOptions.WheelScale = bool.Parse(Registry.GetValue(key.Name, "WheelScale", ViewOptions.WheelScale).ToString());
			ViewOptions.PrintMarkupEnabled = bool.Parse(Registry.GetValue(key.Name, "PrintMarkupEnabled", ViewOptions.PrintMarkupEnabled).ToString());

			// Overlaps are stored as text by Save, so they are parsed back with float.Parse.
			PageOptions.HorizontalOverlap = float.Parse(Registry.GetValue(key.Name, "HorizontalOverlap", PageOptions.HorizontalOverlap).ToString());
			PageOptions.VerticalOverlap = float.Parse(Registry.GetValue(key.Name, "VerticalOverlap", PageOptions.VerticalOverlap).ToString());
			// A null current text is passed as an empty default, so a missing value loads as an
			// empty string rather than null.
			PageOptions.HeaderText = (string)Registry.GetValue(key.Name, "HeaderText", (PageOptions.HeaderText ?? ""));
			PageOptions.FooterText = (string)Registry.GetValue(key.Name, "FooterText", (PageOptions.FooterText ?? ""));
			PageOptions.IsLandscape = bool.Parse(Registry.GetValue(key.Name, "IsLandscape", PageOptions.IsLandscape).ToString());
			SizeD paperSize = SizeD.Empty;
			// Paper size is kept as whole hundredths of an inch. A width of 8.5 inches is saved as
			// 850 and read back as a Dimension of 850 in that unit.
			paperSize.Width = new Dimension((int)Registry.GetValue(key.Name, "PaperSizeWidth", (int)PageOptions.PaperSize.Width.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value), MeasurementUnits.HundredthOfInchUnit);
			paperSize.Height = new Dimension((int)Registry.GetValue(key.Name, "PaperSizeHeight", (int)PageOptions.PaperSize.Height.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value), MeasurementUnits.HundredthOfInchUnit);
			PageOptions.PaperSize = paperSize;
			SizeD topLeft = SizeD.Empty;
			// Margins are saved as doubles, which the registry holds as text, so they are read
			// back with double.Parse. The (int) cast on some defaults only truncates the fallback
			// used when the value is missing.
			topLeft.Width = new Dimension(double.Parse(Registry.GetValue(key.Name, "LeftMargin",
				PageOptions.TopLeftMargins.Width.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value).ToString()), MeasurementUnits.HundredthOfInchUnit);
			topLeft.Height = new Dimension(double.Parse(Registry.GetValue(key.Name, "TopMargin",
				(int)PageOptions.TopLeftMargins.Height.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value).ToString()), MeasurementUnits.HundredthOfInchUnit);
			PageOptions.TopLeftMargins = topLeft;
			SizeD bottomRight = SizeD.Empty;
			bottomRight.Width = new Dimension(double.Parse(Registry.GetValue(key.Name, "RightMargin",
				(int)PageOptions.BottomRightMargins.Width.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value).ToString()), MeasurementUnits.HundredthOfInchUnit);
			bottomRight.Height = new Dimension(double.Parse(Registry.GetValue(key.Name, "BottomMargin",
				(int)PageOptions.BottomRightMargins.Height.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value).ToString()), MeasurementUnits.HundredthOfInchUnit);
			PageOptions.BottomRightMargins = bottomRight;

			// PagesToFitAcross and PagesToFitDown were saved as ints, so they unbox directly.
			PrintOptions.FitToPages = bool.Parse(Registry.GetValue(key.Name, "FitToPages", PrintOptions.FitToPages).ToString());
			PrintOptions.PagesToFitAcross = (int)Registry.GetValue(key.Name, "PagesToFitAcross", PrintOptions.PagesToFitAcross);
			PrintOptions.PagesToFitDown = (int)Registry.GetValue(key.Name, "PagesToFitDown", PrintOptions.PagesToFitDown);
			PrintOptions.PrintGrid = bool.Parse(Registry.GetValue(key.Name, "PrintGrid", PrintOptions.PrintGrid).ToString());
			PrintOptions.CenterImage = bool.Parse(Registry.GetValue(key.Name, "CenterImage", PrintOptions.CenterImage).ToString());
			PrintOptions.PrintScale = float.Parse(Registry.GetValue(key.Name, "PrintScale", PrintOptions.PrintScale).ToString());
			// PageMarkupMode is saved as its integer value and cast back to the enum.
			PrintOptions.PageMarkupMode = (PageMarkupMode)Registry.GetValue(key.Name, "PageMarkupMode", (int)PrintOptions.PageMarkupMode);

			// BackgroundColor does not fall back to the current color. A missing value yields the
			// system color name Window, which the Color converter turns into that system color.
			DocumentOptions.BackgroundColor = (Color)ColorTypeConverter.ConvertFromInvariantString((string)Registry.GetValue(key.Name, "BackgroundColor", "Window"));
			DocumentOptions.GridEnabled = bool.Parse(Registry.GetValue(key.Name, "GridEnabled", DocumentOptions.GridEnabled).ToString());
			DocumentOptions.GridStep = (int)Registry.GetValue(key.Name, "GridStep", DocumentOptions.GridStep);
			// SkinType is saved by name, so Enum.Parse restores it; a stored name that is not in
			// the enum throws.
			DocumentOptions.SkinType = (SkinType)Enum.Parse(typeof(SkinType), Registry.GetValue(key.Name, "SkinType", DocumentOptions.SkinType).ToString());
			DocumentOptions.PreserveRouting = bool.Parse(Registry.GetValue(key.Name, "PreserveRouting", DocumentOptions.PreserveRouting).ToString());
			DocumentOptions.SelectionBasedHighlighting = bool.Parse(Registry.GetValue(key.Name, "SelectionBasedHighlighting", DocumentOptions.SelectionBasedHighlighting).ToString());
			DocumentOptions.EnableMultipleSelectionBasedHighlighting = bool.Parse(Registry.GetValue(key.Name, "EnableMultipleSelectionBasedHighlighting", DocumentOptions.EnableMultipleSelectionBasedHighlighting).ToString());
			DocumentOptions.NavigationPropertiesCollapsed = bool.Parse(Registry.GetValue(key.Name, "NavigationPropertiesCollapsed", DocumentOptions.NavigationPropertiesCollapsed).ToString());
			DocumentOptions.ShapeWidth = (int)Registry.GetValue(key.Name, "ShapeWidth", DocumentOptions.ShapeWidth);
			DocumentOptions.PropertyDetails = (PropertyDetails)Enum.Parse(typeof(PropertyDetails), Registry.GetValue(key.Name, "PropertyDetails", DocumentOptions.PropertyDetails).ToString());
			DocumentOptions.AutoScale = bool.Parse(Registry.GetValue(key.Name, "AutoScale", DocumentOptions.AutoScale).ToString());
		}

		/// <summary>
		/// Writes each setting under the key's full name with Registry.SetValue, whose value kind
		/// follows the .NET type. Ints become DWORDs, and the other values used here (bools,
		/// floats, doubles, enums) are stored as their ToString text. Load relies on that split
		/// when choosing between casting and parsing.
		/// </summary>
		public virtual void Save(Microsoft.Win32.RegistryKey key)
		{
			// Options

			Registry.SetValue(key.Name, "EnableGridSnap", ViewOptions.EnableGridSnap);
			Registry.SetValue(key.Name, "EnableShadows", ViewOptions.EnableShadows);
            Registry.SetValue(key.Name, "ShadowOffsetX", (int)ViewOptions.ShadowOffset.XValue);
            Registry.SetValue(key.Name, "ShadowOffsetY", (int)ViewOptions.ShadowOffset.YValue);
			Registry.SetValue(key.Name, "WheelScale", ViewOptions.WheelScale);
			Registry.SetValue(key.Name, "PrintMarkupEnabled", ViewOptions.PrintMarkupEnabled);

			Registry.SetValue(key.Name, "HorizontalOverlap", PageOptions.HorizontalOverlap);
			Registry.SetValue(key.Name, "VerticalOverlap", PageOptions.VerticalOverlap);
			Registry.SetValue(key.Name, "HeaderText", (PageOptions.HeaderText ?? ""));
			Registry.SetValue(key.Name, "FooterText", (PageOptions.FooterText ?? ""));
			Registry.SetValue(key.Name, "IsLandscape", PageOptions.IsLandscape);
			// Paper size is rounded to the nearest hundredth of an inch, while the margins below
			// keep their fractional value.
			Registry.SetValue(key.Name, "PaperSizeWidth", (int)Math.Round(PageOptions.PaperSize.Width.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value));
			Registry.SetValue(key.Name, "PaperSizeHeight", (int)Math.Round(PageOptions.PaperSize.Height.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value));
			Registry.SetValue(key.Name, "LeftMargin", PageOptions.TopLeftMargins.Width.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value);
			Registry.SetValue(key.Name, "TopMargin", PageOptions.TopLeftMargins.Height.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value);
			Registry.SetValue(key.Name, "RightMargin", PageOptions.BottomRightMargins.Width.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value);
			Registry.SetValue(key.Name, "BottomMargin", PageOptions.BottomRightMargins.Height.ConvertToUnit(MeasurementUnits.HundredthOfInchUnit).Value);

			Registry.SetValue(key.Name, "FitToPages", PrintOptions.FitToPages);
			Registry.SetValue(key.Name, "PagesToFitAcross", PrintOptions.PagesToFitAcross);
			Registry.SetValue(key.Name, "PagesToFitDown", PrintOptions.PagesToFitDown);
			Registry.SetValue(key.Name, "PrintGrid", PrintOptions.PrintGrid);
			Registry.SetValue(key.Name, "CenterImage", PrintOptions.CenterImage);
			Registry.SetValue(key.Name, "PrintScale", PrintOptions.PrintScale);
			Registry.SetValue(key.Name, "PageMarkupMode", (int)PrintOptions.PageMarkupMode);

			// The color is written as invariant text so it reads back the same under any culture.
			Registry.SetValue(key.Name, "BackgroundColor", ColorTypeConverter.ConvertToInvariantString(DocumentOptions.BackgroundColor));
			Registry.SetValue(key.Name, "GridEnabled", DocumentOptions.GridEnabled);
			Registry.SetValue(key.Name, "GridStep", DocumentOptions.GridStep);
			// Enum values are stored by name.
			Registry.SetValue(key.Name, "SkinType", DocumentOptions.SkinType);
			Registry.SetValue(key.Name, "PreserveRouting", DocumentOptions.PreserveRouting);
			Registry.SetValue(key.Name, "SelectionBasedHighlighting", DocumentOptions.SelectionBasedHighlighting);
			Registry.SetValue(key.Name, "EnableMultipleSelectionBasedHighlighting", DocumentOptions.EnableMultipleSelectionBasedHighlighting);
			Registry.SetValue(key.Name, "NavigationPropertiesCollapsed", DocumentOptions.NavigationPropertiesCollapsed);
			Registry.SetValue(key.Name, "ShapeWidth", DocumentOptions.ShapeWidth);
			Registry.SetValue(key.Name, "PropertyDetails", DocumentOptions.PropertyDetails);
			Registry.SetValue(key.Name, "AutoScale", DocumentOptions.AutoScale);
		}

		/// <summary>
		/// Reads the wrapper element written by Save, deserializes a complete group from inside it,
		/// and copies the result into this instance. The deserialized group is built through the
		/// constructor, so settings missing from the XML come from SetDefaults. Copying with CopyTo
		/// keeps this object's subscribers and raises a notice for each part it replaces.
		/// </summary>
		public virtual void Load(XmlReader xmlIn)
		{
			XmlSerializer serializer = GetSerializer(this);
			xmlIn.ReadStartElement(xmlTagName);
			
			EdDiagramOptionsGroup savedOptions = serializer.Deserialize(xmlIn) as EdDiagramOptionsGroup;
			xmlIn.ReadEndElement(); // After we finish the deserialization.
			if(savedOptions != null)
			   savedOptions.CopyTo(this);
		}

		/// <summary>
		/// The serializer writes its own root element inside the wrapper, giving the two-level
		/// layout that Load expects.
		/// </summary>
		public virtual void Save(XmlWriter xmlOut)
		{
			XmlSerializer serializer = GetSerializer(this);
			xmlOut.WriteStartElement(xmlTagName);
			serializer.Serialize(xmlOut, this);
			xmlOut.WriteEndElement();
		}

		#region IOptionGroup members

		public object GetDefaultValue(string optionName)
		{
			throw new System.NotImplementedException();
		}

		public object GetValue(string optionName)
		{
			throw new System.NotImplementedException();
		}

		public void SetValue(string optionName, object value)
		{
			throw new System.NotImplementedException();
		}

		public bool IsOptionSupported(string optionName)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Gives the target its own clones of all four parts, set through its properties. The
		/// target's handlers therefore move to the clones, its Changed fires for each part
		/// replaced, and the two groups share no part afterwards. Any other IOptionGroup type is
		/// rejected with ArgumentException.
		/// </summary>
		public void CopyTo(IOptionGroup optionGroup)
		{
			EdDiagramOptionsGroup group = optionGroup as EdDiagramOptionsGroup;
			if (group == null)
			{
				throw new ArgumentException("Wrong argument type.", "optionGroup");
			}

			group.DocumentOptions = (EdDiagramOptions)this.DocumentOptions.Clone();
			group.ViewOptions = (Devart.Diagram.ViewOptions)this.ViewOptions.Clone();
			group.PageOptions = (Devart.Diagram.PageOptions)this.PageOptions.Clone();
			group.PrintOptions = (Devart.Diagram.PrintOptions)this.PrintOptions.Clone();
		}

		#endregion

		#region ICloneable members

		/// <summary>
		/// MemberwiseClone copies the event delegate and the part references. Changed is cleared
		/// first so the original's subscribers do not hear the clone's notices, then CopyTo
		/// replaces the shared parts with clones. When the clone's setters unhook the shared parts,
		/// they remove a handler bound to the clone, which was never added, so the original stays
		/// subscribed to its own parts.
		/// </summary>
		public object Clone()
		{
			EdDiagramOptionsGroup clone = (EdDiagramOptionsGroup)this.MemberwiseClone();
			clone.Changed = null;
			this.CopyTo(clone);
			return clone;
		}

		#endregion
	}
}
