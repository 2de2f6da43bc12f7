using System;

namespace RallaNex.BrateBex
{
    /// <summary>
    /// All SQL Type. 
    /// </summary>

    public enum UsSQLCharLType
    {
        /// <summary>
        /// And is 0, so an unset field of this type means And.
        /// </summary>
        And,Or
    }//End of UsSQLCharLType


    public enum UsSQLCharOType
    {
        /// <summary>
        /// Numbering starts at 1, so a default of 0 is no defined operator.
        /// </summary>
        Equal = 1,
        Like = 2,
        In = 3,
        NotEqual = 4,
        Greater = 5,
        GreaterEqual=6,
        Less =7,
        LessEqual=8
    }

    /// <summary>Date format used in SQL.</summary>
    public enum UsSQLDateFormat
      {
        /// <summary>'yyyy-MM-dd HH:mm:ss</summary>
        F23,
        /// <summary>yyyyMMdd</summary>
        F112,
        /// <summary>yyMMdd</summary>
        F12,
        /// <summary>HH:mm:ss</summary>
        F8
      }

}//End of namespace
