namespace Bleed_II
{
    /// <summary>
    /// One queued line of dialogue: the text still to be typed out and the portrait to show
    /// beside it. MIRIZODialogueEngine drains DialogueString from the front as it types, and a
    /// negative FaceNum hides the portrait.
    /// </summary>
    public class DialogueLine
    {
        public string DialogueString;
        public int FaceNum;

        public DialogueLine(string dialogueString, int faceNum)
        {
            DialogueString = dialogueString;
            FaceNum = faceNum;
        }
    }
}
