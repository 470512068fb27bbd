/*
 * Holds one stored-procedure argument (value, name, SQL type and size). Dboper turns it into a
 * SqlParameter before running a procedure.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace IxriDor
{
    public class SP_Parameter
    {
        private object _value;
        private string _name;
        private SqlDbType _dbType;
        /// <summary>
        /// Zero means no size. Dboper then builds the SqlParameter without a length; Business
        /// passes 30 for its VarChar argument.
        /// </summary>
        private int _size;
        public object Value
        {
            get
            {
                return _value;

            }
            set
            {
                _value = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;

            }
            set
            {
                _name = value;
            }
        }

        public SqlDbType DbType
        {
            get
            {
                return _dbType;

            }
            set
            {
                _dbType = value;
            }
        }
        public int Size
        {
            get
            {
                return _size;

            }
            set
            {
                _size = value;
            }
        }
        /// <summary>
        /// Leaves Value null until the Value property is assigned.
        /// </summary>
        public SP_Parameter(string name, SqlDbType dbType)
        {
            _name = name;
            _dbType = dbType;
            _size = 0;
        }
        /// <summary>
        /// Size defaults to 0, so Dboper builds the parameter without a length.
        /// </summary>
        public SP_Parameter(object value, string name, SqlDbType dbType)
        {
            _value = value;
            _name = name;
            _dbType = dbType;
            _size = 0;
        }
        /// <summary>
        /// The only constructor that can set a nonzero size, such as 30 for a VarChar(30) argument.
        /// </summary>
        public SP_Parameter(object value, string name, SqlDbType dbType, int size)
        {
            _value = value;
            _name = name;
            _dbType = dbType;
            _size = size;
        }
    }
}
