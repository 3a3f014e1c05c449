/*
 * Defines string keys for module settings, where each value starts with a prefix (Str_, Int_, Dbl_
 * or Bool_) that matches the kind of value the key names. The class holds no state and has no
 * behavior beyond an empty constructor, so callers only read its constants.
 */
using System.Windows.Forms;
using System.IO.Ports;

namespace XConsole
{
    public class ModInfo
    {
        public const string strModule = "Str_Module";
        public const string strDetails = "Str_Details";
        public const string strSampling = "Int_Sampling";
        public const string strSelection = "Str_Selection";
        public const string strUnit = "Str_Unit";
        public const string strDataSections = "Int_DataSections";
        /// <summary>
        /// The data range keys come in three numbered groups, and each group has a minimum, a
        /// maximum and a step count.
        /// </summary>
        public const string strDataMin1 = "Dbl_DataMin1";
        public const string strDataMax1 = "Dbl_DataMax1";
        public const string strDataSteps1 = "Int_DataSteps1";
        public const string strDataMin2 = "Dbl_DataMin2";
        public const string strDataMax2 = "Dbl_DataMax2";
        public const string strDataSteps2 = "Int_DataSteps2";
        public const string strDataMin3 = "Dbl_DataMin3";
        public const string strDataMax3 = "Dbl_DataMax3";
        public const string strDataSteps3 = "Int_DataSteps3";
        public const string strDataDefault = "Int_DataDefault";

        /// <summary>
        /// A second set repeats the min, max, step and default keys with a _96 suffix on every
        /// value, so these keys stay distinct from the first set.
        /// </summary>
        public const string strDataMin1_96 = "Dbl_DataMin1_96";
        public const string strDataMax1_96 = "Dbl_DataMax1_96";
        public const string strDataSteps1_96 = "Int_DataSteps1_96";
        public const string strDataMin2_96 = "Dbl_DataMin2_96";
        public const string strDataMax2_96 = "Dbl_DataMax2_96";
        public const string strDataSteps2_96 = "Int_DataSteps2_96";
        public const string strDataMin3_96 = "Dbl_DataMin3_96";
        public const string strDataMax3_96 = "Dbl_DataMax3_96";
        public const string strDataSteps3_96 = "Int_DataSteps3_96";
        public const string strDataDefault_96 = "Int_DataDefault_96";

        public const string strDecimal = "Int_Decimal";
        public const string strDataScale = "Int_DataScale";
        public const string strChFlag = "Bool_ChFlag";
        public const string strAuxFlag = "Bool_AuxFlag";
        public const string strCommControl = "Int_CommControl";

        /// <summary>
        /// Nothing needs an instance, because C# constants are read through the type name.
        /// </summary>
        public ModInfo()
        {
        }
    }
}
