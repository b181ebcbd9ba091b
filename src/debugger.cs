/*
 * Declares debugger as an empty subclass of Debugger.
 */
using Rensaren;

public class debugger : Debugger
{
}
