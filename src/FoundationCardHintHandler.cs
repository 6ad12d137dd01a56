/*
 * Hint handler for foundation cards. It collects no operations, so these cards give no hints.
 */
using UnityEngine;

namespace TalsaTo
{
public class FoundationCardHintHandler : HintHandler 
{
    public override void collectOperations()
    {}
    
}
}
