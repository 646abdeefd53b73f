/*
 * Callback signature for reporting progress as a text message plus a float amount.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
    public delegate void ProgressUpdateDelegate(string msg, float progress);
}
