/*
 * Carries the message, the game scene manager and a suit to the store hint window, which previews
 * that suit.
 */
using UnityEngine;
using QuavaVan;

public class StoreHintWindowContext : BaseContext
{
    public string content;
    public GameSceneManager gameSceneManager;
    public Suit suit;
    public StoreHintWindowContext(string _content, GameSceneManager gsm,Suit _suit)
        : base(UIType.StoreHint)
    {
        content = _content;
        gameSceneManager = gsm;
        suit = _suit;
    }
}
