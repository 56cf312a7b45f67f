// Stand-in for ModThatIsNotMod: BoneMenu kept as a tree the host walks, where selecting a function
// element runs its action, and the player's head found in the scene (the object named "Head").
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ModThatIsNotMod.BoneMenu
{
    public class MenuElement
    {
        public string displayText;
        public Color color;
    }

    public class FunctionElement : MenuElement
    {
        public Action action;
    }

    public class MenuCategory : MenuElement
    {
        public readonly List<MenuElement> elements = new List<MenuElement>();

        public MenuCategory CreateSubCategory(string name, Color color) => Add(new MenuCategory { displayText = name, color = color });

        public FunctionElement CreateFunctionElement(string name, Color color, Action action) => Add(new FunctionElement { displayText = name, color = color, action = action });

        T Add<T>(T element) where T : MenuElement
        {
            elements.Add(element);
            return element;
        }
    }

    public static class MenuManager
    {
        // The menu's top level, holding the categories.
        public static readonly MenuCategory root = new MenuCategory();

        public static MenuCategory CreateCategory(string name, Color color) => root.CreateSubCategory(name, color);
    }
}

namespace ModThatIsNotMod
{
    public static class Player
    {
        public static GameObject GetPlayerHead() => GameObject.Find("Head");
    }
}
