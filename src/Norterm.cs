/*
 * A Lives subclass with no members, so all behaviour comes from Lives.
 */
using UnityEngine;

public class Norterm : Lives {
}
