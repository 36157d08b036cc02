/*
 * ScriptableObject holding build version data. ToString gives Major.Minor.Revision, and SetData
 * records the build number, branch, a short commit hash and the current time.
 */
using System;
using UnityEngine;

namespace CaldaNex
{
public class VersionInformation : ScriptableObject {
    public string Title = "CaldaNex";
    public string Company = "Valriren Ltd.";

    public int Major = 0;
    public int Minor = 0;
    public int Revision = 0;
    public int Build = 0;

    public string Branch = "Default";

    [HideInInspector]
    public string Date = DateTime.Now.ToString();
    [HideInInspector]
    public string CommitHash = "";

    public override string ToString()
    {
        return string.Format("{0}.{1}.{2}", Major, Minor, Revision, Build);
    }

    public void SetData(int aBuild, string aBranch = "", string aCommitHash = "")
    {
        Build = aBuild;
        var branchParts = aBranch.Split('/');
        // With more than two slash-separated parts, keeps the third, e.g. "a/b/c" becomes "c";
        // otherwise keeps the whole string.
        Branch = branchParts.Length > 2 ? branchParts[2] : aBranch;
        // Cuts the commit hash to its first eight characters.
        CommitHash = aCommitHash.Length > 8 ? aCommitHash.Substring(0, 8) : aCommitHash;
        Date = DateTime.Now.ToString();
    }
}
}
