/*
 * Keeps seventeen Image fields and one Icon field as static members, so each value is shared
 * across the process rather than held per object.
 */
using System.Drawing;
using System.Resources;

internal sealed partial class ImageResources
{
	private static Image image01;
	private static Image image02;
	private static Image image03;
	private static Image image04;
	private static Image image05;
	private static Image image06;
	private static Image image07;
	private static Image image08;
	private static Image image09;
	private static Image image10;
	private static Image image11;
	private static Image image12;
	private static Image image13;
	private static Image image14;
	private static Image image15;
	private static Icon icon;
	private static Image image16;
	private static Image image17;
	/// <summary>
	/// The private constructor stops code outside the class from creating instances, so the fields
	/// are reached only through the type.
	/// </summary>
	private ImageResources() { }
}
