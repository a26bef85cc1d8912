/*
 * A concrete, empty subclass of WordAbstractBehaviour that adds nothing to what it inherits.
 */
using UnityEngine;
using Vuforia;


namespace Vuforia {
    public class WordBehaviour : WordAbstractBehaviour {
    }
}
