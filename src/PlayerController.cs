/*
 * Stores a player's HP, energy, vaccine count and its move and shield flags, each written by its
 * own setter with no checks; only HP can be read back.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class PlayerController : MonoBehaviour
{
    float _hp;
    float _energy;
    int _vaccine;
    bool _canMove;
    bool _shield;

    public float GetHP()
    {
        return _hp;
    }

    public void SetHP(float hp)
    {
        _hp = hp;
    }

    public void SetEnergy(float energy)
    {
        _energy = energy;
    }

    public void SetVaccine(int vaccine)
    {
        _vaccine = vaccine;
    }

    public void EnableMove(bool canMove)
    {
        _canMove = canMove;
    }

    public void Shield(bool on)
    {
        _shield = on;
    }
}
