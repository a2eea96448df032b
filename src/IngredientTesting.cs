/*
 * Inspector test component that exposes a 1–10 int, ingredient fields and two dictionary wrappers;
 * Update does no work.
 */
using UnityEngine;

class IngredientTesting : MonoBehaviour
{
	[Range(1, 10)]
	public int myInt;

    public Ingredient potionResult;
	public Ingredient[] potionIngredients;
	public UnityDict<string, string> saf = new UnityDict<string, string>();

    public UnityDictStringString _unitydict = new UnityDictStringString();

    void Update()
    {
    }
}
