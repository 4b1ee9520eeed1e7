/*
 * Stores a model as a ten-slot string array, with slot 0 exposed as Y and slots 1–9 as F1–F9, plus
 * a separate description. The constructor allocates the slots, calls
 * modCommon.GetLocaleInformation, then blanks them so every property starts as an empty string.
 * CopyTo copies all slots and the description into another existing instance through its setters.
 */
namespace DataFitX3
{
    [System.Runtime.InteropServices.ProgId("ModelDefinition_NET.ModelDefinition")]
    public class ModelDefinition
    {
        /// <summary>
        /// Always ten entries; each property reads a fixed index, so a shorter array would make F9
        /// or others throw.
        /// </summary>
        private string[] mstrFunctionlist;
        private string mstrDescription;


        public ModelDefinition()
        {
            mstrFunctionlist = new string[10];
            modCommon.GetLocaleInformation();
            // Runs after the allocation because it writes into all ten slots.
            ResetFunctionList();
        }

        //*****************Properties**********************************************************************
        public string Y
        {
            get { return mstrFunctionlist[0]; }
            set { mstrFunctionlist[0] = value; }
        }
        public string F1
        {
            get { return mstrFunctionlist[1]; }
            set { mstrFunctionlist[1] = value; }
        }
        public string F2
        {
            get { return mstrFunctionlist[2]; }
            set { mstrFunctionlist[2] = value; }
        }
        public string F3
        {
            get { return mstrFunctionlist[3]; }
            set { mstrFunctionlist[3] = value; }
        }
        public string F4
        {
            get { return mstrFunctionlist[4]; }
            set { mstrFunctionlist[4] = value; }
        }
        public string F5
        {
            get { return mstrFunctionlist[5]; }
            set { mstrFunctionlist[5] = value; }
        }
        public string F6
        {
            get { return mstrFunctionlist[6]; }
            set { mstrFunctionlist[6] = value; }
        }
        public string F7
        {
            get { return mstrFunctionlist[7]; }
            set { mstrFunctionlist[7] = value; }
        }
        public string F8
        {
            get { return mstrFunctionlist[8]; }
            set { mstrFunctionlist[8] = value; }
        }
        public string F9
        {
            get { return mstrFunctionlist[9]; }
            set { mstrFunctionlist[9] = value; }
        }
        public string Description
        {
            get { return mstrDescription; }
            set { mstrDescription = value; }
        }
        internal void ResetFunctionList()
        {
            // The loop runs from 0 to 9 to match the ten-entry array; Description is left
            // unchanged, so it stays null on a new instance.
            int i = default(int);
            for (i = 0; i <= 9; i++)
            {
                mstrFunctionlist[i] = "";
            }
        }
        //*****************Methods**********************************************************************
        internal void CopyTo(ref ModelDefinition NewModelDef)
        {
            ModelDefinition NewModel = default(ModelDefinition);
            // NewModel refers to the caller's object rather than a copy, so the setters below
            // change that object; NewModelDef must not be null or the first setter throws.
            NewModel = NewModelDef;
            NewModel.Y = mstrFunctionlist[0];
            NewModel.F1 = mstrFunctionlist[1];
            NewModel.F2 = mstrFunctionlist[2];
            NewModel.F3 = mstrFunctionlist[3];
            NewModel.F4 = mstrFunctionlist[4];
            NewModel.F5 = mstrFunctionlist[5];
            NewModel.F6 = mstrFunctionlist[6];
            NewModel.F7 = mstrFunctionlist[7];
            NewModel.F8 = mstrFunctionlist[8];
            NewModel.F9 = mstrFunctionlist[9];
            NewModel.Description = mstrDescription;
            // Clears only the local reference; the caller's object keeps the copied values.
            NewModel = null;
        }
    }
}
