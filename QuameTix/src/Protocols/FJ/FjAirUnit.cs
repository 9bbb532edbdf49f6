using System.Collections.Generic;

namespace QuameTix.Protocols.FJ
{
    /// <summary>
    /// One indoor or outdoor air unit of the VRF system: refrigerant circuit, unit number, its
    /// extra parameters and whether it is enabled. idx is the unit's position in the list that
    /// holds it; the lists renumber idx when a unit is removed.
    /// </summary>
    public class FjAirUnit
    {
        public int idx;
        public bool isIndoor;
        public int refrigID;
        public int unitID;
        public string description;
        public bool enabled;
        public bool isMaster;
        public int masterID;
        /// <summary>
        /// True for a unit added by hand rather than found by a bus scan.
        /// </summary>
        public bool isManual;
        /// <summary>
        /// Parameters in the order of the default parameter array: the XBL writes them by
        /// position (indoor tags 24-52 from positions 0-28, outdoor tags 8-14 from 29-35).
        /// </summary>
        public List<FJAirUnitParam> extraParameters;

        public FjAirUnit()
        {
        }

        /// <summary>
        /// Copies every field. The copy gets its own parameter list, so changing a parameter of
        /// one unit leaves the other as it was.
        /// </summary>
        public FjAirUnit(FjAirUnit baseObject)
        {
            idx = baseObject.idx;
            isIndoor = baseObject.isIndoor;
            refrigID = baseObject.refrigID;
            unitID = baseObject.unitID;
            description = baseObject.description;
            enabled = baseObject.enabled;
            isMaster = baseObject.isMaster;
            masterID = baseObject.masterID;
            isManual = baseObject.isManual;
            if (baseObject.extraParameters != null)
                extraParameters = new List<FJAirUnitParam>(baseObject.extraParameters);
        }
    }

    /// <summary>
    /// A named parameter of an air unit, e.g. RCG_REFR, and whether it belongs to indoor or
    /// outdoor units.
    /// </summary>
    public struct FJAirUnitParam
    {
        public string paramName;
        public int value;
        public bool isIndoor;
    }

    /// <summary>
    /// The project's default parameter set (DefaultParameters in the project file). New and
    /// scanned units start from a copy of it; the project file keeps only the values of a unit
    /// that differ from it.
    /// </summary>
    public class DefaultAirUnit
    {
        public List<FJAirUnitParam> defaultParamArray;

        /// <summary>
        /// A new list holding the default parameters, for one unit.
        /// </summary>
        public List<FJAirUnitParam> LoadDefaultParams()
        {
            if (defaultParamArray == null)
                return new List<FJAirUnitParam>();
            return new List<FJAirUnitParam>(defaultParamArray);
        }

        /// <summary>
        /// Sets the value of the parameter named paramName in paramsArray and returns the list. A
        /// name that the list doesn't hold changes nothing.
        /// </summary>
        public List<FJAirUnitParam> UpdateParamsArray(List<FJAirUnitParam> paramsArray, string paramName, int value)
        {
            int index = paramsArray.FindIndex(x => x.paramName == paramName);
            if (index != -1)
            {
                FJAirUnitParam param = paramsArray[index];
                param.value = value;
                paramsArray[index] = param;
            }
            return paramsArray;
        }

        /// <summary>
        /// The value of the parameter named paramName in paramsArray, or -1 when there is none.
        /// </summary>
        public int GetParamValue(List<FJAirUnitParam> paramsArray, string paramName)
        {
            int index = paramsArray.FindIndex(x => x.paramName == paramName);
            if (index == -1)
                return -1;
            return paramsArray[index].value;
        }

        /// <summary>
        /// True when the default set has no parameter of this name or holds another value for it.
        /// </summary>
        public bool IsNonDefaultParam(string paramName, int value)
        {
            return GetParamValue(defaultParamArray, paramName) != value;
        }
    }
}
