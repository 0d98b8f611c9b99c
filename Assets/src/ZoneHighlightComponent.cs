/*
 * Draws a ring or rectangle of dots around this drop zone and animates it only while a drag is in
 * progress. Start reads the sizes and offsets set by SetParamsFromLua or SetParamsFromJVars, so
 * those must run first. Start then places the dots and hides them. Drag notifications show the
 * dots and start a coroutine. In each pass, every dot slides into its neighbour's slot while all
 * dots fade together through one shared material. PlaceOnStart then snaps the dots back, reverses
 * the fade direction and starts the next pass.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using LuaInterface;
using Newtonsoft.Json.Linq;

public class ZoneHighlightComponent : BaseComponent, IScenarioParamsSetter
{
    /// <summary>
    /// Pass length, compared against accumulatedTime, which grows once per dot per frame: with 16
    /// dots at 60 fps, a pass ends after about 15 / (16/60) ≈ 56 frames.
    /// </summary>
    private readonly float moveTime = 15f;
    private float minFade = 30f;
    private float maxFade = 205f;
    /// <summary>
    /// Dot count from settings; Start rounds it down to a multiple of 4, and circle mode then
    /// halves it.
    /// </summary>
    private float steps;
    /// <summary>
    /// Spacing between dots: an angle in radians in circle mode, a distance along the perimeter in
    /// rectangle mode.
    /// </summary>
    private float step;
    private ZoneType zoneType;
    private bool hideOnDrop;
    private bool isHidden;
    private bool isRunning;
    private Rect rect;
    private Vector3 position;
    private float radius;
    /// <summary>
    /// Parallel to textures, except positions, rotations and transforms get one extra entry that
    /// repeats dot 0, so index i + 1 is always valid for the last dot.
    /// </summary>
    private List<Vector3> positions = new List<Vector3>();
    private List<GameObject> textures = new List<GameObject>();
    private List<float> rotations = new List<float>();
    private List<Transform> transforms = new List<Transform>();
    private List<MeshRenderer> meshes = new List<MeshRenderer>();
    /// <summary>
    /// Created once in CreateDot and shared by every dot, so one colour change fades them all.
    /// </summary>
    private Material mat;

    //timer
    private float accumulatedTime;
    private float targetFade;
    private float fadeOffset = 0.7647059f; //195/255
    private float currentFade;

    //zone
    private float zoneSizeX;
    private float zoneSizeY;
    private Color currentColor;
    private Vector3 positionOffset;

    //rect
    private float leftSide;
    private float rightSide;
    private float bottomSide;
    private float topSide;
    private float rectWidth;
    private float rectHeight;
    /// <summary>
    /// Indexed by dot: corners[i] is the rectangle corner that lies between dot i - 1 and dot i;
    /// entries left at Vector3.zero mean no corner.
    /// </summary>
    private Vector3[] corners = new Vector3[100];

    /// <summary>
    /// Geometry is worked out here rather than in the setters because it needs the drop zone frame
    /// and the swf content rect of this object.
    /// </summary>
    private void Start()
    {
        NotificationCenter.Instance.AddObserver(this, OnStartDrag, NotificationName.ON_DRAG_OBJECT_START_DRAG);
        NotificationCenter.Instance.AddObserver(this, OnDragEnd, NotificationName.ON_DRAG_OBJECT_STOP_DRAG);
        NotificationCenter.Instance.AddObserver(this, OnSuccessDrop, NotificationName.ON_SUCCESSFUL_DROP);

        DropZoneComponent dropZone = GetComponent<DropZoneComponent>();
        Zone dropZoneZone = dropZone.dropZoneObject.zone;
        SwfWrapper swfscript = GetComponent<SwfWrapper>();

        // With no zone or a zero-sized frame, the outline follows the swf content rect around the
        // local origin instead.
        if (dropZoneZone == null || (dropZoneZone.frame.width == 0 && dropZoneZone.frame.height == 0))
        {
            rect = swfscript.LocalContentRect;
            rectWidth = rect.width * zoneSizeX;
            rectHeight = rect.height * zoneSizeY;

            if (zoneType == ZoneType.Circle)
            {
                // positionOffset is a percentage of the rect size, halved: width 200 with offset.x
                // 10 gives 200 * 10 / 100 / 2 = 10.
                position = new Vector3((rect.width * positionOffset.x) / 100 / 2, (rect.height * positionOffset.y) / 100 / 2);
            }
            else
            {
                position = new Vector3(-rect.width / 2, rect.height / 2);
                leftSide = rect.xMin * (zoneSizeX);
                rightSide = rect.xMax * (zoneSizeX);
                topSide = rect.yMax * (zoneSizeY);
                bottomSide = rect.yMin * (zoneSizeY);

                float deltaX = (rect.width * positionOffset.x) / 100;
                float deltaY = (rect.height * positionOffset.y) / 100;

                leftSide += deltaX / 2;
                topSide += deltaY / 2;
                rightSide += deltaX / 2;
                bottomSide += deltaY / 2;
            }
        }
        else
        {
            rect = dropZoneZone.frame;
            // Offset of this object from the frame origin; subtracting it expresses the outline in
            // this object's local space.
            Vector3 deltaPosition = transform.localPosition - new Vector3(rect.x, rect.y);
            rectWidth = rect.width * zoneSizeX;
            rectHeight = rect.height * zoneSizeY;

            // When the placeholder is showing, a circle sits at the local origin with no offset
            // applied.
            if (swfscript.placeHolder != null && swfscript.placeHolder.gameObject.activeSelf)
            {
                if (zoneType == ZoneType.Circle)
                {
                    position = Vector3.zero;
                }
                else
                {
                    position = new Vector3((rect.width * positionOffset.x) / 100 / 2, (rect.height * positionOffset.y) / 100 / 2);
                    position -= deltaPosition;

                    CalculateRectSides();
                }
            }
            else
            {
                if (zoneType == ZoneType.Circle)
                {
                    position = new Vector3((rect.width + (rect.width * positionOffset.x) / 100) / 2, (rect.height + (rect.height * positionOffset.y) / 100) / 2);
                    position -= deltaPosition;
                }
                else
                {
                    position = new Vector3((rect.width * positionOffset.x) / 100 / 2, (rect.height * positionOffset.y) / 100 / 2);
                    position -= deltaPosition;

                    CalculateRectSides();
                }
            }
        }

        // The radius uses 90% of the scaled height: height 200 with zoneSizeX 1 gives (200 - 20) /
        // 2 = 90. The height is scaled by zoneSizeX here, not zoneSizeY.
        float zoneHeight = rect.height * zoneSizeX;
        radius = (zoneHeight - (zoneHeight * 0.10f)) / 2;

        // Converts 0–255 alpha to 0–1, so the first pass fades from 205/255 down to 30/255.
        minFade /= 255;
        maxFade /= 255;
        currentFade = maxFade;
        targetFade = minFade;

        // Rounds down to a multiple of 4, for example 18 becomes 16.
        steps = steps - steps % 4;
        CreateTextures();
        DisableDots();
    }

    /// <summary>
    /// Builds the rectangle from position as its bottom-left corner. When scaled, it shifts by half
    /// the size lost so it stays centred: width 200 at 0.8 gives rectWidth 160, shifted right by
    /// 20.
    /// </summary>
    private void CalculateRectSides()
    {
        leftSide = position.x;
        rightSide = leftSide + rectWidth;
        bottomSide = position.y;
        topSide = bottomSide + rectHeight;

        if (zoneSizeX != 1 || zoneSizeY != 1)
        {

            float deltaWidth = rect.width - rect.width * zoneSizeX;
            float deltaHeight = rect.height - rect.height * zoneSizeY;

            leftSide += deltaWidth / 2;
            rightSide += deltaWidth / 2;
            bottomSide += deltaHeight / 2;
            topSide += deltaHeight / 2;
        }
    }

    /// <summary>
    /// After a successful drop with hideOnDrop set, later drags show nothing. Nothing here clears
    /// isHidden.
    /// </summary>
    private void OnStartDrag(Notification n)
    {
        if (isHidden)
        {
            return;
        }

        isRunning = true;
        EnableDots();
        Move();
    }

    /// <summary>
    /// The guard skips drags that never showed the dots. accumulatedTime is not reset, so the next
    /// drag resumes the pass where it stopped.
    /// </summary>
    private void OnDragEnd(Notification n)
    {
        if (!isRunning)
        {
            return;
        }

        isRunning = false;
        StopMovement();
        DisableDots();

    }
    
    private void OnSuccessDrop(Notification n)
    {
        if (!hideOnDrop)
        {
            return;
        }

        // Only a drop reported by this same game object hides the outline.
        if (n.sender.gameObject == gameObject)
        {
            isHidden = true;
        }
    }

    /// <summary>
    /// The keys dotsQuantity, zoneSizeX, zoneSizeY, hideOnDrop and zoneType are read with the
    /// dictionary indexer, so each must be present.
    /// </summary>
    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        steps = ScenarioParamsConverter.ObjectToInt(paramsDictionary["dotsQuantity"]);
        zoneSizeX = float.Parse(ScenarioParamsConverter.ObjectToString(paramsDictionary["zoneSizeX"]), CultureInfo.InvariantCulture);
        zoneSizeY = float.Parse(ScenarioParamsConverter.ObjectToString(paramsDictionary["zoneSizeY"]), CultureInfo.InvariantCulture);
        hideOnDrop = ScenarioParamsConverter.ObjectToBool(paramsDictionary["hideOnDrop"]);

        // Any value other than "rect" leaves zoneType at its default, Circle.
        if (ScenarioParamsConverter.ObjectToString(paramsDictionary["zoneType"]) == "rect")
        {
            zoneType = ZoneType.Rectangle;
        }
        
        // Without this key, positionOffset stays zero. Lua tables are 1-based, so indices 1 and 2
        // give x and y.
        if (paramsDictionary.ContainsKey("positionOffset"))
        {
            LuaTable tableVector = paramsDictionary["positionOffset"] as LuaTable;
            positionOffset = new Vector3(ScenarioParamsConverter.ObjectToFloat(tableVector[1]), ScenarioParamsConverter.ObjectToFloat(tableVector[2]));  
        }
    }

    protected class ZoneHighlightComponentSettigns
    {
        public int dotsQuantity;
        public float zoneSizeX;
        public float zoneSizeY;
        public bool hideOnDrop;
        public string zoneType;
        public List<float> positionOffset;
    }

    public enum ZoneType
    {
        Circle = 0,
        Rectangle = 1,
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        // If conversion returns null, the defaults apply: zero dots, zero sizes, circle mode.
        ZoneHighlightComponentSettigns settings = ScenarioParamsConverter.ConvertJVars<ZoneHighlightComponentSettigns>(jVars) ?? new ZoneHighlightComponentSettigns();
        
        steps = settings.dotsQuantity;
        zoneSizeX = settings.zoneSizeX;
        zoneSizeY = settings.zoneSizeY;
        hideOnDrop = settings.hideOnDrop;

        if (settings.zoneType == "rect")
        {
            zoneType = ZoneType.Rectangle;
        }

        positionOffset = ScenarioParamsConverter.ConvertObjectToVector3(settings.positionOffset);
    }
    
    /// <summary>
    /// Creates every dot and fills the parallel lists that MoveObject and SetStartPosition read.
    /// Each dot's start position is recorded so a pass can slide it to the next dot's start.
    /// </summary>
    private void CreateTextures()
    {
        float ang = 0;
        int vertex = 0;
        if (zoneType == ZoneType.Circle)
        {
            float _2PI = Mathf.PI * 2;
            // In circle mode, 16 requested dots become 8, spaced 2π / 8 apart.
            steps /= 2;
            step = _2PI / steps;
            // The loop includes 2π, so float rounding can add one extra dot; the odd-count trim
            // below handles that.
            for (float i = 0; i <= _2PI; i += step)
            {

                GameObject texture = CreateDot();
                Transform transformComp = texture.transform;

                // The angle decreases, so dots run clockwise, starting one step below angle zero.
                ang -= step;
                float x = position.x + radius * Mathf.Cos(ang);
                float y = position.y + radius * Mathf.Sin(ang);

                Vector3 pos = new Vector3(x, y);
                float dy = pos.y - position.y;
                float dx = pos.x - position.x;
                float angle = Mathf.Atan2(dy, dx);
                float rotation = angle * Mathf.Rad2Deg;
                MeshRenderer sprite_renderer = texture.GetComponent<MeshRenderer>();

                // The result is rotation - 450, which is the radial angle minus 90° mod 360, so
                // each dash lies tangent to the circle. A dot at angle 0 gets -450 ≡ -90, which is
                // vertical.
                rotation = 450 - rotation;
                rotation = -rotation;

                transformComp.parent = transform;
                transformComp.localPosition = pos;
                // The 9-unit quad from CreateDot becomes a 22.5 by 6.75 dash.
                transformComp.localScale = new Vector3(transformComp.localScale.x * 2.5f, transformComp.localScale.y * 0.75f, transformComp.localScale.z * 1f);
                transformComp.localRotation = Quaternion.Euler(0, 0, rotation);
                textures.Add(texture);
                transforms.Add(transformComp);
                rotations.Add(rotation);
                positions.Add(pos);
                meshes.Add(sprite_renderer);

            }

            // An odd count loses its last dot, and that list slot is reused to point back at dot
            // 0. Otherwise a wrap entry is appended, so dot n - 1 moves toward dot 0.
            int size = textures.Count;
            if (size % 2 == 1)
            {
                Destroy(textures[size - 1]);
                textures.RemoveAt(size - 1);
                transforms[size - 1] = transforms[0];
                rotations[size - 1] = rotations[0];
                positions[size - 1] = positions[0];
            }
            else
            {
                transforms.Add(transforms[0]);
                rotations.Add(rotations[0]);
                positions.Add(positions[0]);
            }
        }
        else
        {
            // Walks the perimeter clockwise from the top-left corner. With width 100, height 50
            // and 12 dots: perimeter 300 and step 25.
            float stepsOffset = rectWidth * 2 + rectHeight * 2;
            Vector3 pos = new Vector3(leftSide, topSide);
            int side = 1;
            step = stepsOffset / steps;
            corners = new Vector3[(int)steps + 2];
            // Stopping one step short of the full perimeter gives steps - 1 more dots after the
            // first, so the total is steps.
            float maxStep = stepsOffset - step;
            GameObject texture = CreateDot();
            Transform transformComp = texture.transform;
            MeshRenderer sprite_renderer = texture.GetComponent<MeshRenderer>();
            float rotation = 0;

            transformComp.parent = transform;
            transformComp.localPosition = pos;
            transformComp.localScale = new Vector3(transformComp.localScale.x * 1.5f, transformComp.localScale.y * 0.75f, transformComp.localScale.z * 1f);
            textures.Add(texture);
            transforms.Add(transformComp);
            rotations.Add(rotation);
            positions.Add(pos);
            meshes.Add(sprite_renderer);

            for (float i = 0; i < maxStep; i += step)
            {
                texture = CreateDot();
                transformComp = texture.transform;
                sprite_renderer = texture.GetComponent<MeshRenderer>();
                rotation = 0;
                vertex++;

                //=====================================================================
                //1 - left - top
                //2 - right - top
                //3 - right - bottom
                //4 - left - bottom
                //=====================================================================

                ang += step;
                // ang is the distance walked so far. A dot past a corner is placed by the
                // overflow, and the corner is stored under this dot's index. An exact hit, such as
                // ang 100 with width 100, lands on the corner and records none.
                if (side == 1)
                {
                    if (ang > rectWidth)
                    {
                        side++;
                        pos.x = rightSide;
                        // The overflow is carried down the right edge: ang 125 with width 100 puts
                        // the dot 25 below the top.
                        pos.y += rectWidth - ang;
                        corners[vertex] = new Vector3(rightSide, topSide);
                        rotation = 90;
                    }
                    else
                    {
                        pos.x += step;
                    }
                }
                else if (side == 2)
                {
                    if (ang > rectWidth + rectHeight)
                    {
                        side++;
                        pos.y = bottomSide;
                        pos.x += rectWidth + rectHeight - ang;
                        corners[vertex] = new Vector3(rightSide, bottomSide);
                    }
                    else
                    {
                        pos.y -= step;
                    }
                    // Right-edge dots are always vertical. Bottom-edge dots stay at 0 unless they
                    // turned onto the left edge.
                    rotation = 90;
                }
                else if (side == 3)
                {
                    if (ang > rectWidth * 2 + rectHeight)
                    {
                        side++;
                        pos.x = leftSide;
                        pos.y -= rectWidth * 2 + rectHeight - ang;
                        corners[vertex] = new Vector3(leftSide, bottomSide);
                        rotation = 90;
                    }
                    else
                    {
                        pos.x -= step;
                    }
                }
                else if (side == 4)
                {
                    // The left edge has no corner check, so the last dots climb toward the
                    // starting corner.
                    pos.y += step;
                    rotation = 90;
                }

                transformComp.parent = transform;
                transformComp.localPosition = pos;
                transformComp.localScale = new Vector3(transformComp.localScale.x * 1.5f, transformComp.localScale.y * 0.75f, transformComp.localScale.z * 1f);

                transformComp.localRotation = Quaternion.Euler(0, 0, rotation);
                textures.Add(texture);
                transforms.Add(transformComp);
                rotations.Add(rotation);
                positions.Add(pos);
                meshes.Add(sprite_renderer);

            }

            int size = textures.Count;
            if (size % 2 == 1)
            {
                Destroy(textures[size - 1]);
                textures.RemoveAt(size - 1);
                transforms[size - 1] = transforms[0];
                rotations[size - 1] = rotations[0];
                positions[size - 1] = positions[0];
            }

            // Always appended here, so dot n - 1 targets dot 0 whether or not a dot was trimmed.
            transforms.Add(transforms[0]);
            rotations.Add(rotations[0]);
            positions.Add(positions[0]);

            // The two dots at indices size / 2 and size / 2 + 1 are forced horizontal. In the 100
            // by 50, 12-dot example, these are the bottom-right corner dot and the first
            // bottom-edge dot.
            size = textures.Count;
            transforms[size / 2].localRotation = Quaternion.Euler(0, 0, 0);
            transforms[(size / 2) + 1].localRotation = Quaternion.Euler(0, 0, 0);
            rotations[size / 2] = 0;
            rotations[(size / 2) + 1] = 0;
        }
    }

    private void EnableDots()
    {
        int size = textures.Count;
        for (int i = 0; i < size; i++)
        {
            textures[i].SetActive(true);
        }
    }

    private void DisableDots()
    {
        int size = textures.Count;
        for (int i = 0; i < size; i++)
        {
            textures[i].SetActive(false);
        }
    }

    public void Move()
    {
        StartCoroutine("MoveObject");
    }

    public void StopMovement()
    {
        StopCoroutine("MoveObject");
    }

    /// <summary>
    /// One pass: every dot goes from positions[i] toward positions[i + 1], using t =
    /// accumulatedTime / moveTime.
    /// </summary>
    private IEnumerator MoveObject()
    {
        int texturesSize = textures.Count;
        // Degrees between neighbouring dots, for example 45 for 8 circle dots.
        float degOffset = step * Mathf.Rad2Deg;

        while (accumulatedTime < moveTime)
        {
            float t = accumulatedTime / moveTime;

            for (int i = 0; i < texturesSize; i++)
            {
                if (zoneType == ZoneType.Circle)
                {

                    // Since the angles decrease, rotations[i + 1] + degOffset equals rotations[i]
                    // mod 360, so each dash turns smoothly into its neighbour's orientation.
                    float currentRotation = Mathf.Lerp((rotations[i + 1] + degOffset), rotations[i + 1], t);
                    float currentAlpha = Mathf.Lerp(currentFade, targetFade, t);
                    transforms[i].localPosition = Vector3.Lerp(positions[i], positions[i + 1], t);
                    transforms[i].localRotation = Quaternion.Euler(0, 0, currentRotation);
                    // sharedMaterial is the same mat for every dot, so this sets one colour many
                    // times per frame.
                    meshes[i].sharedMaterial.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentAlpha);

                }
                else
                {
                    // Plain interpolation is used when no corner lies ahead, or when dot i is at
                    // least a full step from that corner.
                    if (corners[(i + 1)] == Vector3.zero || 
                        corners[(i + 1)] != Vector3.zero && Vector3.Distance(positions[i], corners[(i + 1)]) / step >= 1f)
                    {
                        float currentAlpha = Mathf.Lerp(currentFade, targetFade, t);
                        transforms[i].localPosition = Vector3.Lerp(positions[i], positions[i + 1], t);
                        meshes[i].sharedMaterial.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentAlpha);
                        
                    }
                    else
                    {
                        float currentAlpha = Mathf.Lerp(currentFade, targetFade, t);
                        // Splits the pass by distance. For example, 10 units to the corner and 15
                        // past it, with step 25: currentT 0.6, secondTime 9, firstTime 6. The dot
                        // reaches the corner, then turns and finishes the move.
                        float currentT = Vector3.Distance(positions[i + 1], corners[(i + 1)]) / step;
                        float secondTime = currentT * moveTime;
                        float firstTime = moveTime - secondTime;

                        if (accumulatedTime <= firstTime)
                        {
                            transforms[i].localPosition = Vector3.Lerp(positions[i], corners[(i + 1)], accumulatedTime / firstTime);
                        }
                        else
                        {
                            transforms[i].localRotation = Quaternion.Euler(0, 0, rotations[i + 1]);
                            transforms[i].localPosition = Vector3.Lerp(corners[(i + 1)], positions[(i + 1)], (accumulatedTime - firstTime) / secondTime); 
                        }
                        meshes[i].sharedMaterial.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentAlpha);
                    }
                }

                // The timer advances inside the per-dot loop, so dots later in the same frame see
                // a slightly larger t.
                accumulatedTime += Time.deltaTime;
            }

            yield return null;
        }
        PlaceOnStart();
    }
    
    /// <summary>
    /// Uses the same neighbour interpolation and rotation blend as the circle branch, but sets the
    /// fade once per frame through mat.
    /// </summary>
    private IEnumerator MoveObjectRect()
    {
        int texturesSize = textures.Count;
        float degOffset = step * Mathf.Rad2Deg;

        while (accumulatedTime < moveTime)
        {
            float t = accumulatedTime / moveTime;
            float currentAlpha = Mathf.Lerp(currentFade, targetFade, t);
            mat.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentAlpha);

            for (int i = 0; i < texturesSize; i++)
            {
                float currentRotation = Mathf.Lerp(rotations[i + 1] + degOffset, rotations[i + 1], t);
                transforms[i].localPosition = Vector3.Lerp(positions[i], positions[i + 1], t);
                transforms[i].localRotation = Quaternion.Euler(0, 0, currentRotation);
                accumulatedTime += Time.deltaTime;
            }

            yield return null;
        }
        PlaceOnStart();
    }

    private void SetStartPosition()
    {
        int size = textures.Count;
        for (int i = 0; i < size; i++)
        {
            transforms[i].localPosition = positions[i];
            transforms[i].localRotation = Quaternion.Euler(0, 0, rotations[i]);
        }
    }

    /// <summary>
    /// Flips the fade for the next pass. Starting from 205→30, the next pass runs 10→225, then
    /// 205→30 again, in units of 1/255.
    /// </summary>
    private void PlaceOnStart()
    {
        StopMovement();
        SetStartPosition();
        accumulatedTime = 0;

        targetFade += fadeOffset;
        fadeOffset *= -1;
        currentFade += fadeOffset;

        // Starts a fresh coroutine; the one calling this exits because its loop has already ended.
        Move();
    }

    /// <summary>
    /// Each dot is a Quad prefab instance scaled to 9 units, drawn on the Foreground sorting layer.
    /// </summary>
    private GameObject CreateDot()
    {
        GameObject texture = Instantiate(Resources.Load("Quad")) as GameObject;
        Texture2D texture2D = (Texture2D)Resources.Load("Dot/rounddot");
        TextureFile textureFile = new TextureFile { texture2D = texture2D, scale = 9 };
        MeshRenderer sprite_renderer = texture.GetComponent<MeshRenderer>();
        
        // The first call creates the shared material and captures its default colour as
        // currentColor. Its alpha starts at currentFade, which Start has set to maxFade by then.
        if (mat == null)
        {
            mat = new Material(Resources.Load<Shader>("shader"));
            mat.mainTexture = textureFile.texture2D;
            currentColor = mat.color;
            Color c = new Color(currentColor.r, currentColor.g, currentColor.b, currentFade);
            mat.color = c;
        }

        sprite_renderer.sharedMaterial = mat;
        texture.transform.localScale = new Vector3(textureFile.scale, textureFile.scale, 1f);
        sprite_renderer.sortingLayerName = "Foreground";
        sprite_renderer.gameObject.isStatic = true;

        return texture;
    }

    /// <summary>
    /// The material was created in code, not loaded as an asset, so it is destroyed along with the
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        if (mat != null)
        {
            Destroy(mat);
        }
    }

}
