/*
 * Three validation levels, declared as none (0), quick (1) and robust (2).
 */
using UnityEngine;
namespace DigitalOpus.MB.Core{
	public enum MB2_ValidationLevel{none, quick, robust}
}
