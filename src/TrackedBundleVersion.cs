/*
 * Holds a fixed list of release versions, each built from a version string and a number, plus a
 * current entry. A new instance fills history in declaration order and ends it with current.
 */
using System.Collections;

/// <summary>
/// Each instance builds its own history list, but all instances share the static version entries.
/// </summary>
public class TrackedBundleVersion
{
    /// <summary>
    /// An untyped list; entries are TrackedBundleVersionInfo and must be cast when read.
    /// </summary>
    public ArrayList history = new ArrayList();
    /// <summary>
    /// A separate instance built with the same arguments as Version_2_4_5, so a reference
    /// comparison between the two does not match.
    /// </summary>
    public TrackedBundleVersionInfo current = new TrackedBundleVersionInfo("2.4.5", 38);

    /// <summary>
    /// A static value that nothing in this class reads.
    /// </summary>
    public static readonly string bundleIdentifier = "com.obnotia.zks";

    /// <summary>
    /// The second argument runs from 0 upward in the order of these declarations, one step per
    /// entry.
    /// </summary>
    public static readonly TrackedBundleVersionInfo Version_1_3_12 = new TrackedBundleVersionInfo("1.3.12",0);
	public static readonly TrackedBundleVersionInfo Version_1_3_13 = new TrackedBundleVersionInfo("1.3.13",1);
	public static readonly TrackedBundleVersionInfo Version_1_3_14 = new TrackedBundleVersionInfo("1.3.14",2);
	public static readonly TrackedBundleVersionInfo Version_1_3_15 = new TrackedBundleVersionInfo("1.3.15",3);
	public static readonly TrackedBundleVersionInfo Version_1_3_17 = new TrackedBundleVersionInfo("1.3.17",4);
	public static readonly TrackedBundleVersionInfo Version_1_3_18 = new TrackedBundleVersionInfo("1.3.18",5);
	public static readonly TrackedBundleVersionInfo Version_1_3_19 = new TrackedBundleVersionInfo("1.3.19",6);
	public static readonly TrackedBundleVersionInfo Version_1_3_20 = new TrackedBundleVersionInfo("1.3.20",7);
	public static readonly TrackedBundleVersionInfo Version_2_0_0 = new TrackedBundleVersionInfo("2.0.0",8);
	public static readonly TrackedBundleVersionInfo Version_2_0_2 = new TrackedBundleVersionInfo("2.0.2",9);
	public static readonly TrackedBundleVersionInfo Version_2_0_3 = new TrackedBundleVersionInfo("2.0.3",10);
	public static readonly TrackedBundleVersionInfo Version_2_0_4 = new TrackedBundleVersionInfo("2.0.4",11);
	public static readonly TrackedBundleVersionInfo Version_2_0_5 = new TrackedBundleVersionInfo("2.0.5",12);
	/// <summary>
	/// The strings 2.0.5 and 2.0.05 are kept as distinct entries with the numbers 12 and 13, so
	/// string comparison treats them as different versions.
	/// </summary>
	public static readonly TrackedBundleVersionInfo Version_2_0_05 = new TrackedBundleVersionInfo("2.0.05",13);
	public static readonly TrackedBundleVersionInfo Version_2_0_06 = new TrackedBundleVersionInfo("2.0.06",14);
	public static readonly TrackedBundleVersionInfo Version_2_0_07 = new TrackedBundleVersionInfo("2.0.07",15);
	public static readonly TrackedBundleVersionInfo Version_2_0_09 = new TrackedBundleVersionInfo("2.0.09",16);
	public static readonly TrackedBundleVersionInfo Version_2_0_10 = new TrackedBundleVersionInfo("2.0.10",17);
	public static readonly TrackedBundleVersionInfo Version_2_0_11 = new TrackedBundleVersionInfo("2.0.11",18);
	public static readonly TrackedBundleVersionInfo Version_2_1_00 = new TrackedBundleVersionInfo("2.1.00",19);
	public static readonly TrackedBundleVersionInfo Version_2_1_01 = new TrackedBundleVersionInfo("2.1.01",20);
	public static readonly TrackedBundleVersionInfo Version_2_1_02 = new TrackedBundleVersionInfo("2.1.02",21);
	public static readonly TrackedBundleVersionInfo Version_2_1_03 = new TrackedBundleVersionInfo("2.1.03",22);
	public static readonly TrackedBundleVersionInfo Version_2_2_0 = new TrackedBundleVersionInfo("2.2.0",23);
	public static readonly TrackedBundleVersionInfo Version_2_3_1 = new TrackedBundleVersionInfo("2.3.1",24);
	public static readonly TrackedBundleVersionInfo Version_2_3_2 = new TrackedBundleVersionInfo("2.3.2",25);
	public static readonly TrackedBundleVersionInfo Version_2_3_3 = new TrackedBundleVersionInfo("2.3.3",26);
	public static readonly TrackedBundleVersionInfo Version_2_3_4 = new TrackedBundleVersionInfo("2.3.4",27);
	public static readonly TrackedBundleVersionInfo Version_2_3_5 = new TrackedBundleVersionInfo("2.3.5",28);
	public static readonly TrackedBundleVersionInfo Version_2_3_6 = new TrackedBundleVersionInfo("2.3.6",29);
	public static readonly TrackedBundleVersionInfo Version_2_3_7 = new TrackedBundleVersionInfo("2.3.7",30);
	public static readonly TrackedBundleVersionInfo Version_2_3_8 = new TrackedBundleVersionInfo("2.3.8",31);
	/// <summary>
	/// The numbers follow declaration order rather than version strings: 2.2.8 gets 32, after 2.3.8
	/// with 31.
	/// </summary>
	public static readonly TrackedBundleVersionInfo Version_2_2_8 = new TrackedBundleVersionInfo("2.2.8",32);
	public static readonly TrackedBundleVersionInfo Version_2_3_0 = new TrackedBundleVersionInfo("2.3.0",33);
	public static readonly TrackedBundleVersionInfo Version_2_3_01 = new TrackedBundleVersionInfo("2.3.01",34);
	public static readonly TrackedBundleVersionInfo Version_2_3_02 = new TrackedBundleVersionInfo("2.3.02",35);
	public static readonly TrackedBundleVersionInfo Version_2_3_03 = new TrackedBundleVersionInfo("2.3.03",36);
	public static readonly TrackedBundleVersionInfo Version_2_4_06 = new TrackedBundleVersionInfo("2.4.06",37);
	public static readonly TrackedBundleVersionInfo Version_2_4_5 = new TrackedBundleVersionInfo("2.4.5",38);

    /// <summary>
    /// Adds the static entries in declaration order, so each entry's index in history equals its
    /// second argument, from 0 for 1.3.12 to 37 for 2.4.06.
    /// </summary>
    public TrackedBundleVersion()
    {
        history.Add(Version_1_3_12);
		history.Add(Version_1_3_13);
		history.Add(Version_1_3_14);
		history.Add(Version_1_3_15);
		history.Add(Version_1_3_17);
		history.Add(Version_1_3_18);
		history.Add(Version_1_3_19);
		history.Add(Version_1_3_20);
		history.Add(Version_2_0_0);
		history.Add(Version_2_0_2);
		history.Add(Version_2_0_3);
		history.Add(Version_2_0_4);
		history.Add(Version_2_0_5);
		history.Add(Version_2_0_05);
		history.Add(Version_2_0_06);
		history.Add(Version_2_0_07);
		history.Add(Version_2_0_09);
		history.Add(Version_2_0_10);
		history.Add(Version_2_0_11);
		history.Add(Version_2_1_00);
		history.Add(Version_2_1_01);
		history.Add(Version_2_1_02);
		history.Add(Version_2_1_03);
		history.Add(Version_2_2_0);
		history.Add(Version_2_3_1);
		history.Add(Version_2_3_2);
		history.Add(Version_2_3_3);
		history.Add(Version_2_3_4);
		history.Add(Version_2_3_5);
		history.Add(Version_2_3_6);
		history.Add(Version_2_3_7);
		history.Add(Version_2_3_8);
		history.Add(Version_2_2_8);
		history.Add(Version_2_3_0);
		history.Add(Version_2_3_01);
		history.Add(Version_2_3_02);
		history.Add(Version_2_3_03);
		history.Add(Version_2_4_06);
        // The last entry, at index 38, is the current instance rather than the static
        // Version_2_4_5.
        history.Add(current);
    }
}
