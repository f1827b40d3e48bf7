/*
 * Links obstacle data to a text file named after the data object's Guid in a resources folder. The
 * constants give that folder both relative to the Resources folder and relative to the project.
 */
using System.IO;
using UnityEngine;

public class ObstacleInformation : MonoBehaviour {
    public const string PathToSavedXmlsFromResources = "ObstacleInformationData";

    public const string PathToSavedXmls = @"Assets\Resources\ObstacleInformationData";

    /// <summary>
    /// Built from the project-relative folder, e.g. Guid "abc" gives
    /// ObstacleInformationData\abc.txt under Assets\Resources.
    /// </summary>
    public string PathToInformationXml
    {
        get { return Path.Combine (PathToSavedXmls, Information.Guid + ".txt"); }
    }

    #region Setup

    public ObstacleInformationDataObject Information;

    #endregion
}
