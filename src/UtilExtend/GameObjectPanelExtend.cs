/*
 * Extension methods that let callers drive a GameObject's transform, hierarchy, UI components and
 * renderers through short getter and setter calls. Many methods look up one component, such as
 * SpriteRenderer, Image, Text, TextMesh, RectTransform or ScrollRect, and do nothing or return a
 * default when it is absent. Several helpers build on each other: setColorAll and setAlphaAll
 * reuse setColor and getColor, and setChildrenScale reuses setScale. removeFromParent and
 * removeAllChildren call each other, so a whole subtree is detached and destroyed depth first.
 * Destruction goes through DestroyImmediate, so removed objects are gone as soon as the call
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UtilExtend
{
    #region GameObjectPanelExtend
    public static class GameObjectPanelExtend
    {
        /// <summary>
        /// x scale
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="scaleX"></param>
        public static void setScaleX(this GameObject gameObj, float scaleX)
        {
            // Keeps the current Y but forces Z to 1, so any earlier Z scale is lost. Unlike
            // setScale, no ×100 factor is applied for SpriteRenderer objects.
            Vector3 v = new Vector3(scaleX, gameObj.transform.localScale.y, 1);
            gameObj.transform.localScale = v;
        }

        /// <summary>
        /// Y scale
        /// </summary>
        /// <param name="gameObj"></param>
        public static void setScaleY(this GameObject gameObj, float scaleY)
        {
            // Mirror of setScaleX: X is kept, Z is forced to 1, and the value is written as given.
            Vector3 v = new Vector3(gameObj.transform.localScale.x, scaleY, 1);
            gameObj.transform.localScale = v;
        }

        /// <summary>
        /// x scale
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        public static float getScaleX(this GameObject gameObj)
        {
            // Returns the raw local X. For sprites scaled through setScale, this is the ×100
            // value, not the argument that was passed.
            return gameObj.transform.localScale.x;
        }

        /// <summary>
        /// Y scale
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        public static float getScaleY(this GameObject gameObj)
        {
            return gameObj.transform.localScale.y;
        }

        /// <summary>
        /// set sortingOrder
        /// </summary>
        /// <param name="gameObj"></param>
        public static void setSortingOrder(this GameObject gameObj, int order)
        {
            // Only a SpriteRenderer is handled; UI objects and other renderers are left unchanged.
            SpriteRenderer spriteRenderer = gameObj.GetComponent<SpriteRenderer>();

            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = order;
            }
        }

        /// <summary>
        /// scale transform.localScale
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="scale"></param>
        public static void setScale(this GameObject gameObj, float scale)
        {
            // Objects with a SpriteRenderer get the factor multiplied by 100 before it is stored.
            // For example, setScale(0.5f) gives localScale (50, 50, 1) on a sprite and (0.5, 0.5,
            // 1) on a UI object; Z is always 1.
            if (gameObj.GetComponent<SpriteRenderer>() != null)
                scale *= 100;
            Vector3 v = new Vector3(scale, scale, 1);
            gameObj.transform.localScale = v;
        }

        /// <summary>
        /// scale x Y
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        public static void setScale(this GameObject gameObj, float scaleX, float scaleY)
        {
            // Same ×100 rule as the single-factor overload, applied to each axis: (0.2, 0.4) on a
            // sprite becomes (20, 40, 1).
            if (gameObj.GetComponent<SpriteRenderer>() != null)
            {
                scaleX *= 100;
                scaleY *= 100;
            }
            Vector3 v = new Vector3(scaleX, scaleY, 1);
            gameObj.transform.localScale = v;
        }

        /// <summary>
        /// get scale
        /// </summary>
        /// <param name="gameObj"></param>
        public static Vector2 getScale(this GameObject gameObj)
        {
            // Z is dropped and the values are raw localScale, so a sprite scaled with
            // setScale(0.5f) reports (50, 50).
            return new Vector2()
            {
                x = gameObj.transform.localScale.x,
                y = gameObj.transform.localScale.y
            };

        }



        /// <summary>
        /// set the obj rotaton with Z
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="rotation"></param>
        public static void setRotation(this GameObject gameObj, float rotation)
        {
            // Local X and Y rotation are reset to 0, so this suits flat 2D objects rotated only
            // about Z.
            Vector3 v = new Vector3(0f, 0f, rotation);
            gameObj.transform.localEulerAngles = v;
        }

        /// <summary>
        /// set the obj rotaton with Vector3
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="vRotation"></param>
        public static void setRotation(this GameObject gameObj, Vector3 vRotation)
        {
            gameObj.transform.localEulerAngles = vRotation;
        }

        /// <summary>
        /// get obj rotaton
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        public static float getRotation(this GameObject gameObj)
        {
            // Unity reports Euler angles normalised to 0–360, so after setRotation(-90) this
            // returns 270.
            return gameObj.transform.localEulerAngles.z;
        }

        /// <summary>
        /// add child
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="child"></param>
        public static void addChild(this GameObject gameObj, GameObject child)
        {
            // Local rotation and scale are captured before reparenting and written back
            // afterwards, so the child keeps its own local values under the new parent.
            Transform transform = child.transform;
            Vector3 localRotation = transform.localEulerAngles;
            Vector3 localScale = transform.localScale;

            // For UI children the anchored position and size are also captured; for plain
            // Transforms these defaults are never used.
            RectTransform rectTransform = transform as RectTransform;
            Vector2 anchoredPosition = new Vector2();
            Vector3 anchoredPosition3D = new Vector3();
            Vector2 sizeDelta = new Vector2();

            if (rectTransform)
            {
                anchoredPosition = rectTransform.anchoredPosition;
                anchoredPosition3D = rectTransform.anchoredPosition3D;
                sizeDelta = rectTransform.sizeDelta;
            }

            // worldPositionStays is false, so local values are kept rather than recomputed to hold
            // the world pose.
            child.transform.SetParent(gameObj.transform, false);
            transform.localEulerAngles = localRotation;
            transform.localScale = localScale;

            // anchoredPosition3D is restored after anchoredPosition, so the saved Z comes back as
            // well.
            if (rectTransform)
            {
                rectTransform.anchoredPosition = anchoredPosition;
                rectTransform.anchoredPosition3D = anchoredPosition3D;
                rectTransform.sizeDelta = sizeDelta;
            }

        }

        /// <summary>
        /// get child
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static GameObject getChildByName(this GameObject gameObj, string name)
        {
            GameObject rObj = null;

            Transform mTransform = gameObj.transform;
            // Transform.Find looks at direct children by name and also accepts a slash-separated
            // path. The result stays null when nothing matches.
            Transform childTransform = mTransform.Find(name);
            if (childTransform != null)
            {
                rObj = childTransform.gameObject;
            }

            return rObj;
        }

        /// <summary>
        /// get children
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        public static List<GameObject> getChildren(this GameObject gameObj)
        {
            // Only direct children are listed, in sibling order. An object with no children yields
            // an empty list, never null.
            List<GameObject> rObjs = new List<GameObject>();
            Transform mTransform = gameObj.transform;
            for (int i = 0, childCount = mTransform.childCount; i < childCount; i++)
            {
                rObjs.Add(mTransform.GetChild(i).gameObject);
            }
            return rObjs;
        }

        /// <summary>
        /// children local scale
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="scale"></param>
        public static void setChildrenScale(this GameObject gameObj, float scale)
        {
            Transform mTransform = gameObj.transform;
            for (int i = 0, childCount = mTransform.childCount; i < childCount; i++)
            {
                // Goes through setScale, so children with a SpriteRenderer receive the ×100 factor
                // while UI children get the value as is. Grandchildren are not touched.
                mTransform.GetChild(i).gameObject.setScale(scale);
            }
        }

        /// <summary>
        /// get children counts
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        public static int getChildrenCount(this GameObject gameObj)
        {
            return gameObj.transform.childCount;
        }

        /// <summary>
        /// get parent
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        public static GameObject getParent(this GameObject gameObj)
        {
            GameObject parent = null;
            // Unity's bool conversion on the Transform makes the result null for a root object.
            if (gameObj.transform.parent)
            {
                parent = gameObj.transform.parent.gameObject;
            }

            return parent;
        }

        /// <summary>	
        /// set parent
        /// </summary>
        ///<param name="gameObj"></param>
        ///<param name="parent"></param>
        public static void setParent(this GameObject gameObj, GameObject parent)
        {
            // Local position, rotation and scale are kept as they are under the new parent. parent
            // must not be null, since its transform is read.
            gameObj.transform.SetParent(parent.transform, false);
        }

        /// <summary>
        /// remove it from its parent and destroy it
        /// </summary>
        /// <param name="gameObj"></param>
        public static void removeFromParent(this GameObject gameObj)
        {
            // Children are destroyed first, and each child's own removeFromParent repeats this, so
            // the whole subtree is removed depth first.
            gameObj.removeAllChildren();

            gameObj.transform.SetParent(null, false);
            // DestroyImmediate destroys the object at once rather than at frame end, so the
            // reference must not be used after this call.
            UnityEngine.Object.DestroyImmediate(gameObj);
        }

        /// <summary>
        /// remove children of game
        /// </summary>
        /// <param name="gameObj"></param>
        public static void removeAllChildren(this GameObject gameObj)
        {
            Transform mTransform = gameObj.transform;
            var childCount = mTransform.childCount;
            // The count is taken once up front and index 0 is always read, because each removal
            // detaches that child immediately and the next sibling moves into slot 0. For example,
            // with three children the loop runs three times, each time removing whichever child is
            // currently first.
            for (int i = 0; i < childCount; i++)
            {
                var childObj = mTransform.GetChild(0).gameObject;
                childObj.removeFromParent();
            }
        }

        /// <summary>
        /// remove children of game by tag
        /// </summary>
        /// <param name="gameObj"></param>
        public static void removeChildrenByTag(this GameObject gameObj, string tag)
        {
            Transform mTransform = gameObj.transform;
            // Walking from the last index down means a removal only shifts indices already
            // visited, so every child is checked once.
            for (int i = mTransform.childCount - 1; i >= 0; i--)
            {
                GameObject childObj = mTransform.GetChild(i).gameObject;
                if (childObj.tag.Equals(tag))
                {
                    childObj.removeFromParent();
                }
            }
        }

        /// <summary>
        /// remove child by name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="gameObj"></param>
        public static void removeChildByName(this GameObject gameObj, string name)
        {
            Transform mTransform = gameObj.transform;
            // Only the first direct child with the exact name is removed. The break stops the loop
            // before the shifted indices matter.
            for (int i = 0, childCount = mTransform.childCount; i < childCount; i++)
            {
                GameObject childObj = mTransform.GetChild(i).gameObject;
                if (childObj.name == name)
                {
                    childObj.removeAllChildren();
                    childObj.removeFromParent();
                    break;
                }
            }
        }

        /// <summary>
        /// remove child by tag
        /// </summary>
        /// <param name="gameObj"></param>
        public static void removeChildByTag(this GameObject gameObj, string tag)
        {
            Transform mTransform = gameObj.transform;
            for (int i = 0, childCount = mTransform.childCount; i < childCount; i++)
            {
                GameObject childObj = mTransform.GetChild(i).gameObject;
                // Same as removeChildByName but matched on tag: the first matching direct child is
                // destroyed and any others are left.
                if (childObj.tag == tag)
                {
                    childObj.removeFromParent();
                    break;
                }
            }
        }

        /// <summary>
        /// set Sprite without Change ChangeSize
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="sprite"></param>
        public static void setSpriteWithoutChangeSize(this GameObject gameObj, Sprite sprite)
        {
            // Only the Image's sprite changes; its RectTransform size is left as laid out.
            Image imgRenderer = gameObj.GetComponent<Image>();
            if (imgRenderer != null)
            {
                imgRenderer.sprite = sprite;

            }
        }

        /// <summary>
        /// set Sprite
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="sprite"></param>
        public static void setSprite(this GameObject gameObj, Sprite sprite, bool setNativeSize = true)
        {
            // A SpriteRenderer wins over an Image when both are present, and in that case no
            // resize happens.
            SpriteRenderer spriteRenderer = gameObj.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
                return;
            }

            Image imgRenderer = gameObj.GetComponent<Image>();
            if (imgRenderer != null)
            {
                imgRenderer.sprite = sprite;

                // SetNativeSize resizes the Image's rect to the sprite's pixel dimensions. It is
                // skipped for a null sprite or when the caller passes false.
                if ((sprite != null) && setNativeSize)
                {
                    imgRenderer.SetNativeSize();
                }

                return;
            }
        }

        /// <summary>
        /// get Sprite
        /// </summary>
        /// <param name="gameObj"></param>
        public static Sprite getSprite(this GameObject gameObj)
        {
            // Lookup order matches setSprite: SpriteRenderer first, then Image, otherwise null.
            SpriteRenderer spriteRenderer = gameObj.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                return spriteRenderer.sprite;
            }

            Image imgRenderer = gameObj.GetComponent<Image>();
            if (imgRenderer != null)
            {
                return imgRenderer.sprite;
            }

            return null;
        }

        /// <summary>
        /// set color
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="color"></param>
        public static void setColor(this GameObject gameObj, Color color)
        {
            // The first component found, in the order SpriteRenderer, Image, TextMesh, Text,
            // receives the colour and the rest are ignored. With none present, nothing happens.
            SpriteRenderer spriteRenderer = gameObj.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.color = color;
                return;
            }

            Image imgRenderer = gameObj.GetComponent<Image>();
            if (imgRenderer != null)
            {
                imgRenderer.color = color;
                return;
            }

            TextMesh textMeshR = gameObj.GetComponent<TextMesh>();
            if (textMeshR != null)
            {
                textMeshR.color = color;
                return;
            }

            Text textR = gameObj.GetComponent<Text>();
            if (textR != null)
            {
                textR.color = color;
                return;
            }

        }
        public static void setBackMeshColor(this GameObject gameObj, Color color)
        {
            MeshFilter meshFilter = gameObj.GetComponent<MeshFilter>();
            // Reading MeshFilter.mesh gives this object its own mesh instance. Every vertex gets the
            // colour, whether or not the mesh has vertex colours yet.
            // Precondition: the object has a MeshFilter.
            int length = meshFilter.mesh.vertexCount;

            Color[] mColors = new Color[length];
            for (int i = 0; i < length; i++)
            {
                mColors[i] = color;
            }
            // A whole new array is assigned because Mesh.colors hands out a copy; editing elements
            // of a read-back array would not reach the mesh.
            meshFilter.mesh.colors = mColors;
        }

        public static void setBackMeshColors(this GameObject gameObj, Color[] colors)
        {
            MeshFilter meshFilter = gameObj.GetComponent<MeshFilter>();
            // The array must hold one colour per vertex of the instanced mesh; Unity rejects other
            // lengths.
            meshFilter.mesh.colors = colors;
        }


        /// <summary>
        /// set color
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="color"></param>
        public static void setColorAll(this GameObject gameObj, Color color)
        {
            // Only the object itself and its direct children are coloured, each through setColor's
            // component order. Deeper descendants keep their colours.
            gameObj.setColor(color);

            Transform mTransform = gameObj.transform;
            for (int i = 0, childCount = mTransform.childCount; i < childCount; i++)
            {
                GameObject childObj = mTransform.GetChild(i).gameObject;
                childObj.setColor(color);
            }

        }

        /// <summary>
        /// set alpha
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="alpha"></param>
        public static void setAlphaAll(this GameObject gameObj, float alpha)
        {
            // Each object's current colour is read with getColor and only alpha is replaced. For
            // example, a child at (1, 0, 0, 1) with alpha 0.5 becomes (1, 0, 0, 0.5). An object
            // with none of the four colour components reads as (0, 0, 0, 0) and, having nothing to
            // write to, stays unchanged.
            Color color = gameObj.getColor();
            color.a = alpha;
            gameObj.setColor(color);

            Transform mTransform = gameObj.transform;
            for (int i = 0, childCount = mTransform.childCount; i < childCount; i++)
            {
                GameObject childObj = mTransform.GetChild(i).gameObject;
                Color _color = childObj.getColor();
                _color.a = alpha;
                childObj.setColor(_color);
            }
        }

        /// <summary>
        /// set text.revturn the width and height of the text.
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="str"></param>
        public static Vector2 setText(this GameObject gameObj, string str, bool scaleFlag = false)
        {
            Text text = gameObj.GetComponent<Text>();
            if (text != null)
            {
                text.text = str;
                // Width comes from the text's preferred width after the new string is assigned.
                // Height is not measured: it is a fixed 35 when scaleFlag is set, otherwise 30.
                return new Vector2(text.GetPreferredWidth(), scaleFlag ? 35 : 30);
            }
            // 3D
            TextMesh textMesh = gameObj.GetComponent<TextMesh>();
            if (textMesh != null)
            {
                textMesh.text = str;
                // TextMesh objects get a fixed (0.6, 0.6) rather than a measured size. Objects
                // with neither text component get Vector2.zero.
                return new Vector2(0.6f, 0.6f);
            }
            return Vector2.zero;
        }

        /// <summary>
        /// get inputfiled text.
        /// </summary>
        /// <param name="gameObj"></param>
        public static string getInputText(this GameObject gameObj)
        {
            InputField inputField = gameObj.GetComponent<InputField>();
            if (inputField != null)
            {
                return inputField.text;
            }

            // An object without an InputField reads as an empty string, the same as an empty
            // field.
            return string.Empty;

        }

        /// <summary>
        /// add button
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="clientEvent">added as listener only when the obj has no button yet</param>
        public static void addButton(this GameObject gameObj, UnityEngine.Events.UnityAction clientEvent)
        {
            // 2D
            Button button = gameObj.GetComponent<Button>();
            // The listener is attached only to a newly created Button. If a Button already exists,
            // clientEvent is ignored and its existing listeners stay.
            if (button == null)
            {
                button = gameObj.AddComponent<Button>();
                button.onClick.AddListener(clientEvent);
            }
        }

        /// <summary>
        /// set button text
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="text"></param>
        public static void setButtonText(this GameObject gameObj, string text)
        {
            Button button = gameObj.GetComponent<Button>();
            if (button != null)
            {
                // Precondition: the Button has a direct child named Text carrying a Text
                // component; otherwise the lookup yields nothing and the assignment fails.
                button.transform.Find("Text").GetComponent<Text>().text = text;
            }
        }

        /// <summary>
        /// set slide value
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="value"></param>
        public static void setSliderValue(this GameObject gameObj, float value)
        {
            Slider slider = gameObj.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = value;
            }
        }

        /// <summary>
        /// set scroll view horizontal enable
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="enable"></param>
        public static void setScrollHorizontalEnable(this GameObject gameObj, bool enable)
        {
            ScrollRect scrollView = gameObj.GetComponent<ScrollRect>();
            if (scrollView != null)
            {
                scrollView.horizontal = enable;
                // Precondition: the ScrollRect has a horizontal scrollbar assigned, since its
                // interactable flag is set along with the scroll direction.
                scrollView.horizontalScrollbar.interactable = enable;
            }

        }

        /// <summary>
        /// set scroll view Horizontal value
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="value"></param>
        public static void setScrollHorizontalValue(this GameObject gameObj, float value)
        {
            ScrollRect scrollView = gameObj.GetComponent<ScrollRect>();
            if (scrollView != null)
            {
                // The value goes to the horizontal scrollbar rather than to the ScrollRect itself,
                // so this also needs a scrollbar assigned.
                scrollView.horizontalScrollbar.value = value;
            }

        }

        /// <summary>
        /// get Scroll HorizontalValue
        /// </summary>
        /// <param name="gameObj"></param>
        public static float getScrollHorizontalValue(this GameObject gameObj)
        {
            ScrollRect scrollView = gameObj.GetComponent<ScrollRect>();
            if (scrollView != null)
            {
               return scrollView.horizontalScrollbar.value;
            }
            // 0 is returned both for a missing ScrollRect and for a scrollbar at its start
            // position.
            return 0;
        }

        /// <summary>
        /// get color
        /// </summary>
        /// <param name="gameObj"></param>
        public static Color getColor(this GameObject gameObj)
        {
            // The colour starts at (0, 0, 0, 0) and each component found overwrites it. The last
            // match in the order Image, SpriteRenderer, TextMesh, Text decides the result; for
            // example, an object with both an Image and a Text reports the Text colour.
            Color color = new Color();
            Image imgRenderer = gameObj.GetComponent<Image>();
            if (imgRenderer != null)
            {
                color = imgRenderer.color;
            }

            SpriteRenderer spriteRenderer = gameObj.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                color = spriteRenderer.color;
            }

            TextMesh textMeshR = gameObj.GetComponent<TextMesh>();
            if (textMeshR != null)
            {
                color = textMeshR.color;
            }

            Text textR = gameObj.GetComponent<Text>();
            if (textR != null)
            {
                color = textR.color;
            }

            return color;

        }

        /// <summary>
        /// set alpha
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="alpha"></param>
        public static void setOpacity(this GameObject gameObj, float alpha)
        {
            Image imgRenderer = gameObj.GetComponent<Image>();
            if (imgRenderer != null)
            {
                // Only alpha changes and RGB is kept. Unlike setColor, both the Image and the
                // SpriteRenderer are updated when both exist, and text components are not touched.
                Color color = imgRenderer.color;
                color.a = alpha;
                imgRenderer.color = color;
            }

            SpriteRenderer spriteRenderer = gameObj.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                Color color = spriteRenderer.color;
                color.a = alpha;
                spriteRenderer.color = color;
            }
        }

        /// <summary>
        /// get alpha
        /// </summary>
        /// <param name="gameObj"></param>
        public static float getOpacity(this GameObject gameObj)
        {
            Image imgRenderer = gameObj.GetComponent<Image>();
            // -1 marks an object without an Image; a SpriteRenderer's alpha is not read here.
            float alpha = -1;
            if (imgRenderer != null)
            {
                alpha = imgRenderer.color.a;
            }
            return alpha;
        }

        /// <summary>
        /// anchor the point.			 
        /// </summary>
        /// <param name="point">Point.(1,0)</param>
        public static void setAnchorPoint(this GameObject gameObj, Vector2 point)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                // Sets the pivot in normalised coordinates, for example (0.5, 0.5) for the centre
                // and (1, 0) for the bottom-right corner.
                rectTransform.pivot = point;
            }
        }

        public static void setAnchorsPoint(this GameObject gameObj, Vector2 point)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                // Both anchors are set to the same point, which collapses the anchor rectangle.
                // sizeDelta then equals the rect's actual size, and anchoredPosition is measured
                // from that point of the parent.
                rectTransform.anchorMax = point;
                rectTransform.anchorMin = point;
            }


        }

        /// <summary>
        /// returns the anchor point in percents.
        /// </summary>
        /// <param name="gameObj"></param>
        public static Vector2 getAnchorPoint(this GameObject gameObj)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            Vector2 point = new Vector2();
            if (rectTransform != null)
            {
                // Returns the pivot that setAnchorPoint writes, or (0, 0) for a non-UI object.
                point = rectTransform.pivot;
            }

            return point;
        }

        /// <summary>
        /// set the gameobj content size.			 
        /// </summary>
        /// <param name="size">size.(100,100)</param>
        public static void setContentSize(this GameObject gameObj, Vector2 size)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                // sizeDelta equals the real size only when the anchors coincide, as after
                // setAnchorsPoint. With stretched anchors it is an offset added to the parent's
                // span.
                rectTransform.sizeDelta = size;
            }
        }

        public static void setContentSizeX(this GameObject gameObj, float x)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            Vector2 size = new Vector2();
            if (rectTransform != null)
            {
                // The current size is read back first, so only X changes; non-UI objects are left
                // alone.
                size = rectTransform.sizeDelta;
                size.x = x;
                rectTransform.sizeDelta = size;
            }
        }

        public static void setContentSizeY(this GameObject gameObj, float y)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            Vector2 size = new Vector2();
            if (rectTransform != null)
            {
                // As in setContentSizeX, the current size is read back so only Y changes.
                size = rectTransform.sizeDelta;
                size.y = y;
                rectTransform.sizeDelta = size;
            }
        }

        /// <summary>
        /// returns the contentSize.
        /// </summary>
        /// <returns>The content size.</returns>
        public static Vector2 getContentSize(this GameObject gameObj)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;

            Vector2 size = new Vector2();
            if (rectTransform != null)
            {
                // This is sizeDelta, not the laid-out size; getContentRectSize gives the actual
                // width and height.
                size = rectTransform.sizeDelta;
            }

            return size;

        }

        /// <summary>
        /// returns the RectSize.
        /// </summary>
        /// <returns>The content size.</returns>
        public static Vector2 getContentRectSize(this GameObject gameObj)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;

            Vector2 size = new Vector2();
            if (rectTransform != null)
            {
                // rect gives the computed size whatever the anchors are. For example, anchors
                // stretched across a 200-wide parent with sizeDelta.x of -20 give a width of 180
                // here, but -20 from getContentSize.
                size.x = rectTransform.rect.width;
                size.y = rectTransform.rect.height;
            }

            return size;

        }

        /// <summary>
        /// set position
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="position"></param>
        public static void setPosition(this GameObject gameObj, Vector2 position)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                // anchoredPosition is set first and then overwritten by anchoredPosition3D, which
                // carries the same X and Y and also resets Z to 0.
                rectTransform.anchoredPosition = position;
                rectTransform.anchoredPosition3D = new Vector3(position.x, position.y, 0);
            }
        }

        /// <summary>
        /// set position
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="position"></param>
        public static void setPosition(this GameObject gameObj, Vector3 position)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                // The Vector3 converts implicitly to Vector2 for the first assignment, dropping Z;
                // the second assignment then applies the full position including Z.
                rectTransform.anchoredPosition = position;
                rectTransform.anchoredPosition3D = new Vector3(position.x, position.y, position.z);
            }
        }

        /// <summary>
        /// set position
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public static void setPosition(this GameObject gameObj, float x, float y)
        {
            // Goes through the Vector2 overload, so Z is reset to 0.
            gameObj.setPosition(new Vector2(x, y));
        }

        /// <summary>
        /// set position x
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="x"></param>
        public static void setPositionX(this GameObject gameObj, float x)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                Vector2 position = rectTransform.anchoredPosition;
                position.x = x;

                rectTransform.anchoredPosition = position;
                // Y is kept from the current anchored position while Z is reset to 0, as in the
                // Vector2 setPosition.
                rectTransform.anchoredPosition3D = new Vector3(position.x, position.y, 0);
            }
        }

        /// <summary>
        /// set position y
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="y"></param>
        public static void setPositionY(this GameObject gameObj, float y)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                Vector2 position = rectTransform.anchoredPosition;
                position.y = y;
                // Only anchoredPosition3D is written. It sets X and Y as well, so the new Y takes
                // effect, and Z becomes 0.
                rectTransform.anchoredPosition3D = new Vector3(position.x, position.y, 0);
            }
        }

        /// <summary>
        /// set position z
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="z"></param>
        public static void setPositionZ(this GameObject gameObj, float z)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                // X and Y are kept and only Z changes; this is the one position setter here that
                // does not reset Z.
                Vector2 position = rectTransform.anchoredPosition;
                rectTransform.anchoredPosition3D = new Vector3(position.x, position.y, z);
            }
        }

        /// <summary>
        /// returns the anchored position.
        /// </summary>
        /// <returns>The position.</returns>
        public static Vector2 getPosition(this GameObject gameObj)
        {
            RectTransform rectTransform = gameObj.transform as RectTransform;
            if (rectTransform != null)
            {
                return rectTransform.anchoredPosition;
            }
            // Non-UI objects report (0, 0) rather than their Transform position.
            return new Vector2();

        }

        /// <summary>
        /// returns the position in the screen coordinates.
        /// </summary>
        /// <returns></returns>
        public static Vector2 getScreenPosition(this GameObject gameObj)
        {
            Vector2 position = new Vector2();
            Transform trans = gameObj.transform;
            if (trans != null)
            {
                // Camera.main is the first enabled camera tagged MainCamera. The world position is
                // projected to pixel coordinates, and the depth in Z is dropped by the Vector2
                // conversion.
                position = Camera.main.WorldToScreenPoint(trans.position);
            }

            return position;
        }

        /// <summary>
        /// set visible
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="visible"></param>
        public static void setVisible(this GameObject gameObj, bool visible)
        {
            // Unlike the other helpers, this one accepts a null object and ignores it.
            if (gameObj != null) gameObj.SetActive(visible);
        }

        /// <summary>
        /// get visible
        /// </summary>
        /// <param name="gameObj"></param>
        public static bool isVisible(this GameObject gameObj)
        {
            // activeSelf is the object's own flag, so this stays true for an object whose parent
            // is inactive.
            return gameObj.activeSelf;
        }

        /// <summary>
        /// clip this gameobj
        /// </summary>
        /// <param name="gameObj"></param>
        public static void clip(this GameObject gameObj)
        {
            // A Mask clips child graphics to the shape of this object's own Graphic, such as an
            // Image.
            gameObj.AddComponent<Mask>();
        }

        /// <summary>
        /// is it clip
        /// </summary>
        /// <param name="gameObj"></param>
        public static bool isClip(this GameObject gameObj)
        {
            Mask mask = gameObj.GetComponent<Mask>();
            if (mask != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// clear the  clip
        /// </summary>
        /// <param name="gameObj"></param>
        public static void clearClip(this GameObject gameObj)
        {
            Mask mask = gameObj.GetComponent<Mask>();
            if (mask)
            {
                // The Mask is removed immediately, so clipping stops within the same frame;
                // without a Mask nothing happens.
                UnityEngine.Object.DestroyImmediate(mask);
            }
        }

        /// <summary>
        /// return the clone of the obj
        /// </summary>
        /// <param name="obj"></param>
        public static T clone<T>(this T obj, bool clear = false, string objName = "") where T : UnityEngine.Object
        {
            var copy = UnityEngine.Object.Instantiate(obj);
            // Instantiate names the copy with a "(Clone)" suffix. Restoring the original name
            // keeps name-based lookups such as getChildByName working on the copy.
            copy.name = obj.name;

            GameObject go = copy as GameObject;
            // The reset applies only when the clone is a GameObject; other Object types are
            // returned exactly as copied.
            if (clear && go != null)
            {
                Transform tform = null;
                RectTransform rtform = null;

                tform = go.transform;
                // Local rotation, scale and position are reset to identity so the copy starts
                // clean wherever it is attached. UI copies also have their anchored position
                // zeroed.
                tform.localEulerAngles = new Vector3(0, 0, 0);
                tform.localScale = new Vector3(1, 1, 1);
                tform.localPosition = new Vector3(0, 0, 0);

                rtform = tform as RectTransform;
                if (rtform != null)
                {
                    rtform.anchoredPosition = new Vector2(0, 0);
                }
            }


            return copy;
        }


        public static void destroy(this UnityEngine.Object obj)
        {
            // Works on any Unity Object, including components and assets, and destroys it at once
            // instead of at frame end.
            UnityEngine.Object.DestroyImmediate(obj);
        }
    }
    #endregion
}
