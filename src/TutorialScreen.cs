/*
 * Drives the tutorial overlay. TutorialStep hides every icon, key and button graphic, clears the
 * instruction text and plays Sound. It then shows the set for the given step, choosing tilt icons,
 * on-screen buttons or keyboard keys from Globals. Step 4 shows a powerup gallery; a change of
 * selection there replaces the instruction text from a fixed table. Awake wires up the gallery's
 * textures and selection handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialScreen : MonoBehaviour {
    // Prefabs and Stuff
    public UILabel TitleText;
    public UILabel InstructionText;
    public GameObject LeftInstructionIcon; 
    public GameObject LeftButtonIcon;
    public GameObject LeftArrowKey;
    public GameObject RightInstructionIcon;
    public GameObject RightButtonIcon;
    public GameObject RightArrowKey;
    public GameObject StopInstructionIcon;
    public GameObject StopButtonIcon;
    public GameObject StopSpaceBarKey;
    public GameObject PowerupButtonIcon;
    public GameObject PowerupShiftKey;
    public UniflowGallery PowerupsGallery;
    public AudioClip PowerupSwitchSound;
    public List<Texture2D> PowerupTextures;
    public GameObject GoldenSpoonIcon;
    public GameObject TiltLeftInstructionIcon;
    public GameObject TiltRightInstructionIcon;
    public GameObject SilverSeedInstruction;
    public AudioClip Sound;
    
    /// <summary>
    /// Looked up by the gallery's selectedThumbnail, so an entry's key must match its texture's
    /// position in PowerupTextures. Only keys 0 to 7 exist; any other index throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<int, string> powerupInstructions =  new Dictionary<int, string>(){
        {0, "Gives your melon a" + Environment.NewLine + "boost of speed!"},
        {1, "Toss to blow up" + Environment.NewLine + "other melons!"},
        {2, "Protects your melon" + Environment.NewLine + "from harm!"},
        {3, "Splats glue to slow" + Environment.NewLine + "down other melons!"},
        {4, "Seeks out a melon" + Environment.NewLine + "to blow up!"},
        {5, "Spits out seeds" + Environment.NewLine + "at other melons!"},
        {6, "Gives your melon a" + Environment.NewLine + "cape and laser beams!"},
        {7, "Casts magical spells of fire" + Environment.NewLine + "and rock and lightning!"},    
    };
    
    void Awake(){
        // Assigning PowerupTextures as the gallery's photo list ties each thumbnail position to
        // the key with the same number above.
        PowerupsGallery.photoList = PowerupTextures;
        PowerupsGallery.onSelectedThumbnailUpdateHandler += HandleOnSelectedThumbnailUpdate;
    }

    /// <summary>
    /// Runs on every change of selection: plays PowerupSwitchSound and shows the description for
    /// the newly selected index.
    /// </summary>
    void HandleOnSelectedThumbnailUpdate(UniflowGallery gallery, UniflowThumbnail thumbnailPrevious, UniflowThumbnail thumbnailSelected) {
        Level.PlaySound(PowerupSwitchSound, .5f);
        InstructionText.text = powerupInstructions[gallery.selectedThumbnail];
    }
    
    /// <summary>
    /// Valid steps are 1 to 6. Any other index leaves everything hidden and the instruction text
    /// empty, though Sound still plays and TitleText keeps its previous text.
    /// </summary>
    public void TutorialStep(int index){
        // Resetting everything first means only the current step's graphics stay visible, whatever
        // the previous step showed.
        LeftInstructionIcon.SetActive(false);
        LeftButtonIcon.SetActive(false);
        LeftArrowKey.SetActive(false);
        RightInstructionIcon.SetActive(false);
        RightButtonIcon.SetActive(false);
        RightArrowKey.SetActive(false);
        StopInstructionIcon.SetActive(false);
        StopButtonIcon.SetActive(false);
        StopSpaceBarKey.SetActive(false);
        PowerupButtonIcon.SetActive(false);
        PowerupShiftKey.SetActive(false);
        PowerupsGallery.gameObject.SetActive(false);
        GoldenSpoonIcon.SetActive(false);
        TiltLeftInstructionIcon.SetActive(false);
        TiltRightInstructionIcon.SetActive(false);
        SilverSeedInstruction.SetActive(false);
        
        InstructionText.text = string.Empty;
        
        Level.PlaySound(Sound);
        
        if (index == 1) { // Lean Right
            RightInstructionIcon.SetActive(true);
            TitleText.text = "Lean Right";
            
            // On mobile with the accelerometer on, the generic lean icon is swapped for the tilt
            // icon. Mobile without the accelerometer shows the on-screen button, and other
            // platforms show the arrow key.
            if (Globals.IsMobile) {
                if (Globals.UseAccelerometer) {
                    RightInstructionIcon.SetActive(false);
                    TiltRightInstructionIcon.SetActive(true);
                }
                else {
                    RightButtonIcon.SetActive(true);
                }
            }
            else {
                RightArrowKey.SetActive(true);
            }
        }
        else if (index == 2) { // Lean Left
            LeftInstructionIcon.SetActive(true);
            TitleText.text = "Lean Left";
            if (Globals.IsMobile) {
                if (Globals.UseAccelerometer) {
                    LeftInstructionIcon.SetActive(false);
                    TiltLeftInstructionIcon.SetActive(true);
                }
                else {
                    LeftButtonIcon.SetActive(true);
                }
            }
            else {
                LeftArrowKey.SetActive(true);
            }
        }
        else if (index == 3) { // Slowing Down
            // Steps 3 and 4 have no tilt variant: mobile always shows the on-screen button, and
            // other platforms the space bar or shift key.
            if (Globals.IsMobile) {
                StopButtonIcon.SetActive(true);
            }
            else {
                StopSpaceBarKey.SetActive(true);
            }
            StopInstructionIcon.SetActive(true);
            TitleText.text = "Slowing Down";
        }
        else if (index == 4) { // Powerups
            if (Globals.IsMobile) {
                PowerupButtonIcon.SetActive(true);
            }
            else {
                PowerupShiftKey.SetActive(true);
            }
            PowerupsGallery.gameObject.SetActive(true);
            // The text starts with entry 0 and is replaced whenever the gallery selection changes.
            InstructionText.text = powerupInstructions[0];
            TitleText.text = "Using Powerups";
        }
        else if (index == 5) { // Golden Spoons
            GoldenSpoonIcon.SetActive(true);
            TitleText.text = "Collect Golden Spoons";
            InstructionText.text = "To Unlock Better and Faster Melons";
        }
        else if (index == 6) { // Silver Seeds
            SilverSeedInstruction.SetActive(true);
            TitleText.text = "Collect" + Environment.NewLine + "Silver Seeds";
            InstructionText.text = "To Buy Gear in the Melon Mart";
        }
    }
}
