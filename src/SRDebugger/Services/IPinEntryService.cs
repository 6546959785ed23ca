/*
 * Service that shows a pin keypad and reports the outcome through PinEntryCompleteCallback; the
 * required pin is given as a list of ints.
 */
using System;
using System.Collections.Generic;
using SRF.Service;

namespace SRDebugger.Services
{
    /// <summary>
    /// The single bool is the whole result, so from this signature alone a caller cannot tell a
    /// cancel apart from any other failure.
    /// </summary>
    public delegate void PinEntryCompleteCallback(bool validPinEntered);

    /// <summary>
    /// A four-argument call such as ShowPinEntry(pin, msg, cb, false) binds the bool to allowCancel
    /// in the current overload; the Obsolete overload needs five arguments and compiles with a
    /// warning.
    /// </summary>
    public interface IPinEntryService
    {
        /// <summary>
        /// Returns true if the pin entry keypad is current visible on screen.
        /// </summary>
        bool IsShowingKeypad { get; }

        /// <summary>
        /// Show the pin entry, requiring a (or multiple) pin entries.
        /// </summary>
        /// <param name="requiredPin">Pin required.</param>
        /// <param name="message">Optional message to display to user above the PIN entry.</param>
        /// <param name="callback">Callback when the pin has been entered, or dialog cancelled.</param>
        /// <param name="allowCancel">Allow the user to cancel the dialog. Status is passed in the callback.</param>
        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool allowCancel = true);

        /// <summary>
        /// Show the pin entry, requiring a (or multiple) pin entries.
        /// </summary>
        /// <param name="requiredPin">Pin required.</param>
        /// <param name="message">Optional message to display to user above the PIN entry.</param>
        /// <param name="callback">Callback when the pin has been entered, or dialog cancelled.</param>
        /// <param name="blockInput">If true, any input not captured by the dialog is blocked from passing through</param>
        /// <param name="allowCancel">Allow the user to cancel the dialog. Status is passed in the callback.</param>
        [Obsolete("blockInput param is deprecated (and ignored), please use overload without it.")]
        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool blockInput, bool allowCancel);
    }
}
