using System.Collections;
using System.Text;

namespace Model
{
    /// <summary>
    /// 封装用于表示网络操做的返回结果状态码
    /// </summary>
    public class ActionResult
    {
        /// <summary>
        /// 0 means success; any other value, negative included, is a failure code (see isOK).
        /// </summary>
        public long state;
        public string message;        

		public ActionResult() {}

		/// <summary>
        /// 代表网络操做的返回是否成功
        /// </summary>
		public bool isOK
		{
			get
			{
				// Only an exact 0 counts as OK. The meaning of non-zero codes is not defined here.
				return state == 0;
			}
		}

        /// <summary>
        /// 返回hashtable键值对
        /// </summary>
        /// <returns></returns>
		public Hashtable ToHashtable()
		{
			Hashtable hash = new Hashtable();
			// The keys "ret" and "msg" match the ones ToString writes, so both forms carry the
			// same two fields.
			hash.Add("ret", state);
			hash.Add("msg", message);
			return hash;
		}

        /// <summary>
        /// 返回string
        /// </summary>
        /// <returns></returns>
		public override string ToString()
		{
			// Written by LitJson's writer, so quotes and new lines in the message are escaped. For
			// example, state 3 and message "x" give {"ret":3,"msg":"x"}.
			return LitJsonUtils.ToJsonString(this);
		}
    }

}
