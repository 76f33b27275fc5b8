using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace HeroQuest
{
    /// <summary>
    /// Sets a version number into a text box.
    /// </summary>
    public class VersionUpdater : MonoBehaviour
    {
        [SerializeField]
        private Text[] versionTextBoxes = null;
        [SerializeField]
        private TMP_Text[] versionTMPTextBoxes = null;

        /// <summary>
        /// Transfers the version number into the text boxes if any exist.
        /// Checks to see if the version text boxes are null and iterates if not null.
        /// Checks the versionTMPTextBoxes text boxes are null and iterates if not null.
        /// </summary>
        void Start()
        {
            // Extract the version number in the build settings.
            string versionString = Application.version;

            // Text boxes
            if(versionTextBoxes != null)
            {
                // A null entry inside an assigned array throws here and stops the remaining fields
                // from being filled.
                foreach(Text v in versionTextBoxes)
                {
                    v.text = versionString;
                }
            }

            // TMP Text boxes
            if(versionTMPTextBoxes != null)
            {
                foreach(TMP_Text v in versionTMPTextBoxes)
                {
                    v.text = versionString;
                }
            }
        }
    }
}
