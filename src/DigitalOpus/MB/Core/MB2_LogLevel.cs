/*
 * Log verbosity levels in ascending order, from none (0) up to trace (5).
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB2_LogLevel{none,error,warn,info,debug,trace}
}
