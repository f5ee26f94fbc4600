/*
 * Groups four unrelated internal helpers. ActivationDialog places labels and a hidden warning
 * inside the dialog base and fills them from an ActivationLimit. It ends either with a confirmed
 * ActivationRequest or with ActivationResult.Failure. ExportOptions is a mutable set of strings
 * and flags with a shallow copy and a merge that fills only null fields, and its visibility also
 * depends on LicenseState. UnitsReportWriter writes unit, uncertainty and context records through
 * the shared StepFileWriter.Writer() stream; each record gets an id from
 * StepFileWriter.AppendNamedLine that later records cite, and unit records are written before any
 * record that refers to them. TriangleIndices holds three ints and an offset that can be copied or
 * zeroed in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DeployLX.Licensing.v5;
using devDept.Eyeshot;
using devDept.Geometry;

/// <summary>
/// Dialog page for activating against an ActivationLimit. The limit goes to the base constructor
/// and is read back through aqs() in ApplyData and OnActivateClick.
/// </summary>
internal sealed class ActivationDialog : DialogBase
{
	private ShadowLabel titleLabel;
	private ShadowLabel messageLabel;
	private ShadowLabel footerLabel;
	private BufferedPictureBox warningPicture;
	private ShadowLabel warningLabel;

	public ActivationDialog(ActivationLimit limit) : base(limit)
	{
		InitializeComponent();
	}

	/// <summary>
	/// Builds a 684 by 421 layout: bsm takes the left 170 pixels and bsn the remaining 514, and all
	/// five controls go into bsn. Layout stays suspended and the picture's BeginInit stays open
	/// while controls are added and sized; both are closed at the end. The warning picture (16 by
	/// 16 at x 16) and the warning label (at x 38, 6 pixels past the icon) share y 168 and start
	/// hidden.
	/// </summary>
	private void InitializeComponent()
	{
		titleLabel = new ShadowLabel();
		messageLabel = new ShadowLabel();
		footerLabel = new ShadowLabel();
		warningLabel = new ShadowLabel();
		warningPicture = new BufferedPictureBox();
		bsn.SuspendLayout();
		((ISupportInitialize)warningPicture).BeginInit();
		base.SuspendLayout();
		bsm.Location = new Point(0, 0);
		bsm.Size = new Size(170, 421);
		bsn.Controls.Add(warningPicture);
		bsn.Controls.Add(warningLabel);
		bsn.Controls.Add(footerLabel);
		bsn.Controls.Add(messageLabel);
		bsn.Controls.Add(titleLabel);
		bsn.Location = new Point(170, 0);
		bsn.Size = new Size(514, 421);
		titleLabel.Location = new Point(14, 16);
		titleLabel.Name = LocalizedStrings.ddq(-478826393);
		titleLabel.Size = new Size(482, 34);
		titleLabel.TabIndex = 0;
		titleLabel.Text = LocalizedStrings.ddq(-478831089);
		titleLabel.hik(new string[2]
		{
			LocalizedStrings.ddq(-478826062),
			LocalizedStrings.ddq(-478826071)
		});
		messageLabel.Location = new Point(16, 50);
		messageLabel.Name = LocalizedStrings.ddq(-478826951);
		messageLabel.Size = new Size(482, 117);
		messageLabel.TabIndex = 0;
		messageLabel.hik(ThemeFont.Medium);
		footerLabel.Location = new Point(16, 357);
		footerLabel.Name = LocalizedStrings.ddq(-478831071);
		footerLabel.Size = new Size(482, 48);
		footerLabel.TabIndex = 13;
		footerLabel.Text = LocalizedStrings.ddq(-478831018);
		footerLabel.TextAlign = ContentAlignment.BottomLeft;
		warningLabel.Location = new Point(38, 168);
		warningLabel.Name = LocalizedStrings.ddq(-478830979);
		warningLabel.Size = new Size(460, 40);
		warningLabel.TabIndex = 14;
		warningLabel.Text = LocalizedStrings.ddq(-478830999);
		warningLabel.Visible = false;
		warningPicture.BackColor = Color.Transparent;
		warningPicture.BackgroundImageLayout = ImageLayout.None;
		warningPicture.Location = new Point(16, 168);
		warningPicture.Name = LocalizedStrings.ddq(-478830710);
		warningPicture.gvt(false);
		warningPicture.Size = new Size(16, 16);
		warningPicture.TabIndex = 15;
		warningPicture.TabStop = false;
		warningPicture.Visible = false;
		AutoScaleDimensions = new SizeF(96f, 96f);
		Name = LocalizedStrings.ddq(-478830686);
		bsn.ResumeLayout(false);
		((ISupportInitialize)warningPicture).EndInit();
		ResumeLayout(false);
	}

	/// <summary>
	/// Runs base.ApplyData first, then fills the message from the limit. The as cast yields null
	/// for anything but an ActivationLimit, and the gtx() call on the next line would then throw.
	/// </summary>
	protected internal override void ApplyData(RenderContext context)
	{
		base.ApplyData(context);
		ActivationLimit limit = aqs() as ActivationLimit;
		if (limit.gtx() != null)
		{
			bsw(LicenseState.dzw(limit.gtx(), context));
		}
		// The warning icon and label are shown only when this collection has at least one entry,
		// and nothing in this class hides them again.
		if (limit.__n05d7cefafb514669725117ce().Count > 0)
		{
			warningPicture.Visible = true;
			warningPicture.Image = ImageResources.coe();
			warningLabel.Visible = true;
		}
	}

	/// <summary>
	/// Calls base.aqp with a fixed string and no callback. HandleEscape makes the same call with a
	/// different string.
	/// </summary>
	protected void GoBack()
	{
		base.aqp(LocalizedStrings.ddq(-478827788), (ActivationCallback)null);
	}

	/// <summary>
	/// Sets the message text from a format string with a single argument. It then adds three
	/// buttons: one registered as aqk.CancelButton, one registered as aqk.AcceptButton, and one
	/// with an image. aqv() is called only after all three exist.
	/// </summary>
	protected internal override void SetupButtons()
	{
		messageLabel.Text = Formatter.gdw(LocalizedStrings.ddq(-478830630), new object[] { aqr().eux().cbo().fny() });
		Button button = aqp(LocalizedStrings.ddq(-478826679), 30);
		button.Click += new EventHandler(OnCancelClick);
		aqk.CancelButton = button;
		button = aqp(LocalizedStrings.ddq(-478830594));
		button.Click += new EventHandler(OnActivateClick);
		aqk.AcceptButton = button;
		aqp(LocalizedStrings.ddq(-478830827), LocalizedStrings.ddq(-478826616), ImageResources.cnz()).Click += new EventHandler(OnBackClick);
		aqv();
	}

	private void OnActivateClick(object sender, EventArgs e)
	{
		// An ActivationRequest is made only when the confirmation is answered Yes; any other
		// answer returns without a request. The request is built from the same limit and reports
		// back through OnActivationCompleted.
		if (aqp(Formatter.gdw(LocalizedStrings.ddq(-478830837), new object[] { aqr().eux().cbo().fny() }), LocalizedStrings.ddq(-478825313), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
		{
			aqp(new ActivationRequest(aqs() as ActivationLimit), new ActivationCallback(OnActivationCompleted), true);
		}
	}

	/// <summary>
	/// Hands the result to the same aqp overload the cancel path uses, so a completed activation
	/// and a cancel both end through one method.
	/// </summary>
	private void OnActivationCompleted(ActivationResult result)
	{
		aqp(result);
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		// Cancelling reports ActivationResult.Failure; there is no separate cancelled value.
		aqp(ActivationResult.Failure);
	}

	private void OnBackClick(object sender, EventArgs e)
	{
		GoBack();
	}

	/// <summary>
	/// The title font is set after base.ApplyFont, so it is the last font applied to titleLabel
	/// here.
	/// </summary>
	protected internal override void ApplyFont()
	{
		base.ApplyFont();
		titleLabel.Font = aqr().evc();
	}

	protected override void HandleEscape()
	{
		base.aqp(LocalizedStrings.ddq(-478830763), (ActivationCallback)null);
	}
}


/// <summary>
/// String fields start null, the enabled, visible, header, footer and border flags start true, and
/// isHidden starts false.
/// </summary>
internal sealed class ExportOptions : ICloneable
{
	private string name;
	private string description;
	private string category;
	private string url;
	private bool isEnabled;
	private string comment;
	private bool isVisible;
	private string key;
	private string tag;
	private bool showHeader;
	private bool showFooter;
	private bool showBorder;
	private bool isHidden;

	public ExportOptions()
	{
		isEnabled = true;
		isVisible = true;
		showHeader = true;
		showFooter = true;
		showBorder = true;
	}

	/// <summary>
	/// Restores the constructor defaults for most fields. isVisible becomes the negation of
	/// LicenseState.eab() rather than true, and comment and isHidden keep their current values.
	/// </summary>
	public void ResetValues()
	{
		name = null;
		url = null;
		category = null;
		description = null;
		isEnabled = true;
		isVisible = !LicenseState.eab();
		showFooter = true;
		showHeader = true;
		showBorder = true;
		key = null;
		tag = null;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	public string GetCategory()
	{
		return category;
	}

	public void SetCategory(string value)
	{
		category = value;
	}

	public string GetUrl()
	{
		return url;
	}

	public void SetUrl(string value)
	{
		url = value;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	public string GetComment()
	{
		return comment;
	}

	public void SetComment(string value)
	{
		comment = value;
	}

	/// <summary>
	/// True only when LicenseState.eaf() is true and isVisible is set, so SetIsVisible(true) alone
	/// does not make it true.
	/// </summary>
	public bool IsActive()
	{
		return LicenseState.eaf() && isVisible;
	}

	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	public string GetKey()
	{
		return key;
	}

	public void SetKey(string value)
	{
		key = value;
	}

	public string GetTag()
	{
		return tag;
	}

	public void SetTag(string value)
	{
		tag = value;
	}

	public bool GetShowHeader()
	{
		return showHeader;
	}

	public void SetShowHeader(bool value)
	{
		showHeader = value;
	}

	public bool GetShowFooter()
	{
		return showFooter;
	}

	public void SetShowFooter(bool value)
	{
		showFooter = value;
	}

	public bool GetShowBorder()
	{
		return showBorder;
	}

	public void SetShowBorder(bool value)
	{
		showBorder = value;
	}

	public bool GetIsHidden()
	{
		return isHidden;
	}

	public void SetIsHidden(bool value)
	{
		isHidden = value;
	}

	/// <summary>
	/// Every field is a string or a bool, and strings are immutable, so the copy shares nothing
	/// that can change under the original.
	/// </summary>
	public ExportOptions ShallowCopy()
	{
		return MemberwiseClone() as ExportOptions;
	}

	object ICloneable.Clone()
	{
		return ShallowCopy();
	}

	/// <summary>
	/// Takes key, name, url, comment, description and category from other only where this instance
	/// still holds null. Values already set, even empty strings, are kept, and tag and the flags
	/// are never merged. other is read only when a field is null, so a null other throws only in
	/// that case. Example: name "A" and url null here, with name "B" and url "u" in other, gives
	/// name "A" and url "u".
	/// </summary>
	public void MergeFrom(ExportOptions other)
	{
		if (GetKey() == null)
		{
			SetKey(other.GetKey());
		}
		if (GetName() == null)
		{
			SetName(other.GetName());
		}
		if (GetUrl() == null)
		{
			SetUrl(other.GetUrl());
		}
		if (GetComment() == null)
		{
			SetComment(other.GetComment());
		}
		if (GetDescription() == null)
		{
			SetDescription(other.GetDescription());
		}
		if (GetCategory() == null)
		{
			SetCategory(other.GetCategory());
		}
	}
}


internal sealed class UnitsReportWriter
{
	/// <summary>
	/// Writes the unit record first, then a record citing id and unitId. With addMapping,
	/// AppendNamedLine is called a second time with the same header after the line is written. map
	/// then stores the new id as key and the first id as value, and that second id is returned.
	/// Hashtable.Add throws ArgumentException if the key is already present.
	/// </summary>
	internal static int WriteMappedRecord(ref int id, int index, ref Hashtable map, bool addMapping, linearUnitsType linearUnits, angularUnitsType angularUnits)
	{
		int unitId = -1;
		unitId = WriteUnitRecord(linearUnits, angularUnits);
		string header = string.Empty;
		string text = string.Empty;
		string point = LocalizedStrings.ddq(-478826616) + Convert.ToString(id) + LocalizedStrings.ddq(-478868494);
		text = text + point + LocalizedStrings.ddq(-478815429);
		string unit = LocalizedStrings.ddq(-478826616) + Convert.ToString(unitId);
		text += unit;
		text += ListFormatter.bvq;
		StreamWriter writer = StepFileWriter.Writer();
		header = LocalizedStrings.ddq(-478840239);
		int result = StepFileWriter.AppendNamedLine(header, ref text);
		point = LocalizedStrings.ddq(-478826616) + Convert.ToString(id) + LocalizedStrings.ddq(-478868494);
		text = text + point + LocalizedStrings.ddq(-478815429);
		unit = LocalizedStrings.ddq(-478826616) + Convert.ToString(unitId);
		text += unit;
		text += ListFormatter.bvq;
		writer.WriteLine(text);
		if (addMapping)
		{
			int value = StepFileWriter.AppendNamedLine(header, ref text);
			map.Add(value, result);
			return value;
		}
		return result;
	}

	/// <summary>
	/// WriteUnitRecord runs before this record takes its own id, so the unit lines come before the
	/// record that cites unitId. If Writer() returns null, WriteUnitRecord returns 0, but
	/// writer.WriteLine here throws NullReferenceException.
	/// </summary>
	internal static int WriteRecord(ref int id, int index, linearUnitsType linearUnits, angularUnitsType angularUnits)
	{
		int unitId = WriteUnitRecord(linearUnits, angularUnits);
		string text = string.Empty;
		StreamWriter writer = StepFileWriter.Writer();
		int result = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478840207), ref text);
		string point = LocalizedStrings.ddq(-478826616) + Convert.ToString(id) + LocalizedStrings.ddq(-478868494);
		text = text + point + LocalizedStrings.ddq(-478815429);
		string unit = LocalizedStrings.ddq(-478826616) + Convert.ToString(unitId);
		text += unit;
		text += LocalizedStrings.ddq(-478839932);
		writer.WriteLine(text);
		return result;
	}

	/// <summary>
	/// Same shape as WriteRecord, except that the first operand is the id list formatted by
	/// ListFormatter.bvt rather than a single id.
	/// </summary>
	internal static int WriteListRecord(ref List<int> ids, int index, linearUnitsType linearUnits, angularUnitsType angularUnits)
	{
		int unitId = -1;
		unitId = WriteUnitRecord(linearUnits, angularUnits);
		string text = string.Empty;
		string list = string.Empty;
		ListFormatter.bvt(ids, ref list);
		StreamWriter writer = StepFileWriter.Writer();
		int result = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839921), ref text);
		text = text + list + LocalizedStrings.ddq(-478815429);
		string unit = LocalizedStrings.ddq(-478826616) + Convert.ToString(unitId);
		text += unit;
		text += LocalizedStrings.ddq(-478839932);
		writer.WriteLine(text);
		return result;
	}

	/// <summary>
	/// Returns the record id and also hands back the unit record id through unitId. The id list is
	/// formatted by ListFormatter.bvu.
	/// </summary>
	internal static int WriteListPairRecord(List<int> ids, List<int> otherIds, ref int unitId, linearUnitsType linearUnits, angularUnitsType angularUnits)
	{
		unitId = WriteUnitRecord(linearUnits, angularUnits);
		string header = LocalizedStrings.ddq(-478839853);
		string text = string.Empty;
		int result = StepFileWriter.AppendNamedLine(header, ref text);
		string list = string.Empty;
		ListFormatter.bvu(ids, ref list);
		text = text + list + LocalizedStrings.ddq(-478815429);
		string unit = LocalizedStrings.ddq(-478826616) + Convert.ToString(unitId);
		text += unit;
		text += LocalizedStrings.ddq(-478839932);
		StepFileWriter.Writer().WriteLine(text);
		return result;
	}

	/// <summary>
	/// Returns 0 and writes nothing when there is no writer. Otherwise it writes eight records in a
	/// fixed order, and each formatted line cites only ids of lines written before it. The measure
	/// line cites the angle line, and the conversion line cites measure and dimension. The
	/// uncertainty line cites length, and the final context line cites uncertainty, conversion,
	/// selection and length; the context id is returned.
	/// </summary>
	internal static int WriteUnitHeader(linearUnitsType linearUnits)
	{
		StreamWriter writer = StepFileWriter.Writer();
		if (writer == null)
		{
			return 0;
		}
		string formatted;
		string angleLine = string.Empty;
		int angleId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839837), ref angleLine);
		writer.WriteLine(angleLine);
		string dimensionLine = string.Empty;
		int dimensionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478840025), ref dimensionLine);
		writer.WriteLine(dimensionLine);
		string measureLine = string.Empty;
		int measureId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839943), ref measureLine);
		formatted = string.Format(LocalizedStrings.ddq(-478839676), (object)angleId);
		measureLine += formatted;
		writer.WriteLine(measureLine);
		string conversionLine = string.Empty;
		int conversionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839600), ref conversionLine);
		formatted = string.Format(LocalizedStrings.ddq(-478839562), measureId, dimensionId);
		conversionLine += formatted;
		writer.WriteLine(conversionLine);
		string selectionLine = string.Empty;
		int selectionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839799), ref selectionLine);
		writer.WriteLine(selectionLine);
		string lengthLine = string.Empty;
		int lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839730), ref lengthLine);
		writer.WriteLine(lengthLine);
		string uncertaintyLine = string.Empty;
		int uncertaintyId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839422), ref uncertaintyLine);
		formatted = string.Format(LocalizedStrings.ddq(-478839383), (object)lengthId);
		uncertaintyLine += formatted;
		writer.WriteLine(uncertaintyLine);
		string contextLine = string.Empty;
		int result = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839523), ref contextLine);
		formatted = string.Format(LocalizedStrings.ddq(-478839476), new object[4]
		{
			uncertaintyId,
			conversionId,
			selectionId,
			lengthId
		});
		contextLine += formatted;
		writer.WriteLine(contextLine);
		return result;
	}

	/// <summary>
	/// Returns 0 and writes nothing when there is no writer. Otherwise it writes selection and
	/// angle records, a length record chosen by linearUnits, then uncertainty and context records,
	/// and returns the context id.
	/// </summary>
	internal static int WriteUnitRecord(linearUnitsType linearUnits, angularUnitsType angularUnits)
	{
		string formatted;
		StreamWriter writer = StepFileWriter.Writer();
		if (writer == null)
		{
			return 0;
		}
		formatted = string.Empty;
		string angleLine = string.Empty;
		string selectionLine = string.Empty;
		int lengthId = 0;
		string scaleLine = string.Empty;
		int selectionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839799), ref selectionLine);
		writer.WriteLine(selectionLine);
		int angleId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839837), ref angleLine);
		writer.WriteLine(angleLine);
		// For degrees, three more lines convert the angle, and angleId is replaced by the
		// conversion's id. The context therefore cites the converted unit rather than the base
		// angle line.
		if (angularUnits == angularUnitsType.Degrees)
		{
			string dimensionLine = string.Empty;
			int dimensionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478840025), ref dimensionLine);
			writer.WriteLine(dimensionLine);
			string measureLine = string.Empty;
			int measureId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839943), ref measureLine);
			formatted = string.Format(LocalizedStrings.ddq(-478839676), (object)angleId);
			measureLine += formatted;
			writer.WriteLine(measureLine);
			string conversionLine = string.Empty;
			angleId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839600), ref conversionLine);
			formatted = string.Format(LocalizedStrings.ddq(-478839562), measureId, dimensionId);
			conversionLine += formatted;
			writer.WriteLine(conversionLine);
		}
		string lengthLine = string.Empty;
		// Millimeters, centimeters, meters and kilometers each get one line with its own header.
		// Inches, feet and miles get a base line with the meters header, then dimension, scale and
		// conversion lines, and lengthId becomes the conversion's id. For example, if the
		// conversion got id 17, the uncertainty and context lines cite 17, not the base line.
		switch (linearUnits)
		{
		case linearUnitsType.Millimeters:
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839730), ref lengthLine);
			break;
		case linearUnitsType.Centimeters:
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839127), ref lengthLine);
			break;
		case linearUnitsType.Meters:
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839059), ref lengthLine);
			break;
		case linearUnitsType.Kilometers:
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839237), ref lengthLine);
			break;
		case linearUnitsType.Inches:
		{
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839059), ref lengthLine);
			string dimensionLine = string.Empty;
			int dimensionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839172), ref dimensionLine);
			writer.WriteLine(dimensionLine);
			int measureId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478838858), ref scaleLine);
			formatted = string.Format(LocalizedStrings.ddq(-478838826), (object)lengthId);
			scaleLine += formatted;
			writer.WriteLine(scaleLine);
			string conversionLine = string.Empty;
			int conversionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839600), ref conversionLine);
			formatted = string.Format(LocalizedStrings.ddq(-478838814), measureId, dimensionId);
			conversionLine += formatted;
			lengthId = conversionId;
			writer.WriteLine(conversionLine);
			break;
		}
		case linearUnitsType.Feet:
		{
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839059), ref lengthLine);
			string dimensionLine = string.Empty;
			int dimensionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478840025), ref dimensionLine);
			writer.WriteLine(dimensionLine);
			int measureId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478838858), ref scaleLine);
			formatted = string.Format(LocalizedStrings.ddq(-478838978), (object)lengthId);
			scaleLine += formatted;
			writer.WriteLine(scaleLine);
			string conversionLine = string.Empty;
			int conversionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839600), ref conversionLine);
			formatted = string.Format(LocalizedStrings.ddq(-478838950), measureId, dimensionId);
			conversionLine += formatted;
			lengthId = conversionId;
			writer.WriteLine(conversionLine);
			break;
		}
		case linearUnitsType.Miles:
		{
			lengthId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839059), ref lengthLine);
			string dimensionLine = string.Empty;
			int dimensionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478840025), ref dimensionLine);
			writer.WriteLine(dimensionLine);
			int measureId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478838858), ref scaleLine);
			formatted = string.Format(LocalizedStrings.ddq(-478846826), (object)lengthId);
			scaleLine += formatted;
			writer.WriteLine(scaleLine);
			string conversionLine = string.Empty;
			int conversionId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839600), ref conversionLine);
			formatted = string.Format(LocalizedStrings.ddq(-478846787), measureId, dimensionId);
			conversionLine += formatted;
			lengthId = conversionId;
			writer.WriteLine(conversionLine);
			break;
		}
		// Any other unit throws after the selection and angle lines, plus the degree lines if any,
		// have already been written.
		default:
			throw new EyeshotException(LocalizedStrings.ddq(-478846776) + linearUnits);
		}
		// The base length line is written only here, after the switch, so for inches, feet and
		// miles it follows the lines that cite it.
		writer.WriteLine(lengthLine);
		string uncertaintyLine = string.Empty;
		int uncertaintyId = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478839422), ref uncertaintyLine);
		formatted = string.Format(LocalizedStrings.ddq(-478846956), (object)lengthId);
		uncertaintyLine += formatted;
		writer.WriteLine(uncertaintyLine);
		string contextLine = string.Empty;
		int result = StepFileWriter.AppendNamedLine(LocalizedStrings.ddq(-478846889), ref contextLine);
		formatted = string.Format(LocalizedStrings.ddq(-478846585), new object[4]
		{
			uncertaintyId,
			lengthId,
			selectionId,
			angleId
		});
		contextLine += formatted;
		writer.WriteLine(contextLine);
		return result;
	}
}


/// <summary>
/// Indices starts as three zeros and Offset as zero.
/// </summary>
internal sealed class TriangleIndices
{
	public int[] Indices;

	public int Offset;

	public TriangleIndices()
	{
		Indices = new int[3];
		Offset = 0;
	}

	/// <summary>
	/// Copies other.Indices.Length elements into this instance's existing array rather than sharing
	/// other's array. It throws IndexOutOfRangeException if other's array is longer, and trailing
	/// entries keep their values if it is shorter.
	/// </summary>
	public void CopyFrom(TriangleIndices other)
	{
		Offset = other.Offset;
		int num = 0;
		while (num < other.Indices.Length)
		{
			Indices[num] = other.Indices[num];
			num++;
		}
	}

	/// <summary>
	/// Zeros the existing array in place, so any code holding a reference to Indices sees the
	/// cleared values.
	/// </summary>
	public void Reset()
	{
		Offset = 0;
		int num = 0;
		while (num < Indices.Length)
		{
			Indices[num] = 0;
			num++;
		}
	}
}
