/* Stand-in for Windows' profile API (kernel32's GetPrivateProfileString and
 * WritePrivateProfileString), which IniFile imports. Built into libkernel32.so beside update.exe.
 * It does the real INI work: section and key names match without regard to case, a missing key
 * gives the default, a value is cut to fit the buffer, and a write replaces a key's value or adds
 * the section and the key. A '\' in the file's path is read as '/'. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *unix_path(const char *path)
{
    char *copy = strdup(path), *p;
    for (p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

static char *read_file(const char *path)
{
    char *local = unix_path(path), *text;
    FILE *file = fopen(local, "rb");
    long size = 0;
    free(local);
    if (file && fseek(file, 0, SEEK_END) == 0)
        size = ftell(file);
    text = calloc(size + 1, 1);
    if (file) {
        rewind(file);
        size = fread(text, 1, size, file);
        fclose(file);
    }
    return text;
}

/* Trimmed bounds of [start, end). */
static void trim(const char **start, const char **end)
{
    while (*start < *end && (**start == ' ' || **start == '\t'))
        (*start)++;
    while (*end > *start && ((*end)[-1] == ' ' || (*end)[-1] == '\t' || (*end)[-1] == '\r'))
        (*end)--;
}

static int same_name(const char *start, const char *end, const char *name)
{
    return (size_t)(end - start) == strlen(name) && strncasecmp(start, name, end - start) == 0;
}

/* Walks the lines of text. Returns the line that holds key in section, or NULL; *insert is where a
 * new key of that section goes, NULL when there is no such section. */
static const char *find_line(const char *text, const char *section, const char *key, const char **insert)
{
    const char *line = text;
    int in_section = 0;
    *insert = NULL;
    while (*line) {
        const char *next = strchr(line, '\n');
        const char *start = line, *end;
        next = next ? next + 1 : line + strlen(line);
        end = next > line && next[-1] == '\n' ? next - 1 : next;
        trim(&start, &end);
        if (start < end && *start == '[') {
            const char *name = start + 1, *close = memchr(name, ']', end - name);
            if (in_section)
                return NULL;
            close = close ? close : end;
            trim(&name, &close);
            in_section = same_name(name, close, section);
        } else if (in_section && start < end) {
            const char *equals = memchr(start, '=', end - start), *name_end;
            if (equals) {
                name_end = equals;
                trim(&start, &name_end);
                if (same_name(start, name_end, key))
                    return line;
            }
        }
        if (in_section && start < end)
            *insert = next;
        line = next;
    }
    return NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retval, int size, const char *path)
{
    char *text = read_file(path);
    const char *insert, *line = find_line(text, section, key, &insert), *value = def ? def : "";
    const char *end = value + strlen(value);
    int length;
    if (line) {
        value = strchr(line, '=') + 1;
        end = strchr(value, '\n');
        end = end ? end : value + strlen(value);
        trim(&value, &end);
    }
    length = end - value < size - 1 ? end - value : size - 1;
    if (length < 0)
        length = 0;
    else {
        memcpy(retval, value, length);
        retval[length] = '\0';
    }
    free(text);
    return length;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *text = read_file(path), *local = unix_path(path);
    const char *insert, *line = find_line(text, section, key, &insert), *rest;
    size_t head;
    FILE *file = fopen(local, "wb");
    free(local);
    if (!file) {
        free(text);
        return 0;
    }
    if (line) {
        head = line - text;
        rest = strchr(line, '\n');
        rest = rest ? rest + 1 : line + strlen(line);
    } else {
        head = insert ? (size_t)(insert - text) : strlen(text);
        rest = text + head;
    }
    fwrite(text, 1, head, file);
    if (head > 0 && text[head - 1] != '\n')
        fputs("\n", file);
    if (!line && !insert)
        fprintf(file, "[%s]\n", section);
    fprintf(file, "%s=%s\n", key, val);
    fputs(rest, file);
    fclose(file);
    free(text);
    return 1;
}
