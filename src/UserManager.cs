/*
 * Static access point for login state, user name and XP; the instance whose Awake runs last is the
 * one kept.
 */
using UnityEngine;

public class UserManager : MonoBehaviour
{
    public static UserManager inst;
    void Awake()
    {
        inst = this;
    }

    public bool _isLoggedIn { get; set; }

    public int _xp;
    public string _userName = "Guest";
}
