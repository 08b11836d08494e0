/*
 * Plain holder for one localized value: form, control and attribute names plus the value, all
 * empty by default.
 */
using System;
using System.Windows.Forms;

using SynelixTools;

namespace MyWeight
{
    public class LocalizationData
    {
        public string FormName = "";
        public string ControlName = "";
        public string Attribute = "";
        public string Value = "";

        public LocalizationData()
        {

        }

    }
}
