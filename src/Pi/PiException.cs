/*
 * Exception type for the runtime's own errors, such as reassigning G.App.
 */
using System;

namespace Pi{

	/// <summary>
	/// 运行时内部异常
	/// </summary>
	public class PiException : Exception {
        public PiException(string s) : base(s) {
		}
	}
}
